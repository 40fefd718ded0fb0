/* Stand-in for the Windows calls EnipTest makes under Mono (user32 RegisterWindowMessage and
 * PostMessage, winmm timeBeginPeriod and timeEndPeriod); App.config maps user32 and winmm.dll
 * here. There is no other window to receive a posted message. */
#include <pthread.h>
#include <stdlib.h>
#include <string.h>

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static char **names;
static int count;

/* One id per distinct name, from 0xC000 up, as Windows numbers registered messages. */
int RegisterWindowMessage(const char *name)
{
    int i, id;
    char **grown;
    if (name == NULL)
        return 0;
    pthread_mutex_lock(&lock);
    for (i = 0; i < count && strcmp(names[i], name) != 0; i++)
        ;
    if (i == count) {
        grown = realloc(names, (count + 1) * sizeof(char *));
        if (grown == NULL) {
            pthread_mutex_unlock(&lock);
            return 0;
        }
        names = grown;
        names[count++] = strdup(name);
    }
    id = 0xC000 + i;
    pthread_mutex_unlock(&lock);
    return id;
}

int PostMessage(void *hwnd, int msg, void *wparam, void *lparam)
{
    (void)hwnd; (void)msg; (void)wparam; (void)lparam;
    return 1;
}

int timeBeginPeriod(int period)
{
    (void)period;
    return 0;
}

int timeEndPeriod(int period)
{
    (void)period;
    return 0;
}
