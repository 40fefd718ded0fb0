/* Stand-in for the serial port hardware's modem lines: an LD_PRELOAD library that lets the modem
 * line ioctls (TIOCMBIS, TIOCMBIC, TIOCMGET, TIOCMSET) succeed on a pty, which refuses them
 * ("Inappropriate ioctl for device"), so Mono's SerialPort can open the pty that socat joins to
 * the meter's stand-in. Other ioctls, and these on real ports, go through unchanged.
 * Build: gcc -shared -fPIC -o ptyserial.so ptyserial.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

/* The lines as last set; CTS, DSR and CD always read as on. */
static int lines = TIOCM_CTS | TIOCM_DSR | TIOCM_CD;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int r;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    r = real(fd, request, arg);
    if (r == 0 || errno != ENOTTY || !isatty(fd))
        return r;
    switch (request) {
    case TIOCMBIS: lines |= *(int *)arg; return 0;
    case TIOCMBIC: lines &= ~*(int *)arg | TIOCM_CTS | TIOCM_DSR | TIOCM_CD; return 0;
    case TIOCMSET: lines = *(int *)arg | TIOCM_CTS | TIOCM_DSR | TIOCM_CD; return 0;
    case TIOCMGET: *(int *)arg = lines; return 0;
    }
    return r;
}
