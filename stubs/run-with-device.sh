#!/bin/bash
# Starts the meter's stand-in (stubs/DeviceStub, state in stubs/DeviceStub/device.conf) on
# 127.0.0.1:PORT, socat joining the pty PTY to that port, and then the program; when the program
# exits, the stand-in and socat are stopped.
#   stubs/run-with-device.sh           Ethernet: settings "Ethernet", fixed address
#                                      127.0.0.1:PORT, connection type HTTP, Client or RS485
#   stubs/run-with-device.sh serial    serial: settings "COM", port PTY, parity None (the
#                                      serial port stand-in stubs/ptyserial is preloaded)
# PORT (5020), PTY (/tmp/enip-pty) and CONF (the device.conf beside the stand-in) may be set in
# the environment.
set -e
cd "$(dirname "$0")/.."
ROOT=$PWD
PORT=${PORT:-5020}
PTY=${PTY:-/tmp/enip-pty}
CONF=${CONF:-$ROOT/stubs/DeviceStub/device.conf}

dotnet build src/EnipTest.csproj -nologo -v q
dotnet build stubs/DeviceStub -nologo -v q
gcc -shared -fPIC -O2 -o stubs/ptyserial/ptyserial.so stubs/ptyserial/ptyserial.c -ldl

if (exec 3<>/dev/tcp/127.0.0.1/"$PORT") 2>/dev/null; then
    echo "127.0.0.1:$PORT is already in use; set PORT" >&2
    exit 1
fi
mono stubs/DeviceStub/bin/Debug/net48/DeviceStub.exe "$CONF" --tcp "$PORT" &
STUB=$!
trap 'kill $SOCAT $STUB 2>/dev/null || true' EXIT
# socat connects at once, so wait until the stand-in listens.
for i in $(seq 50); do
    (exec 3<>/dev/tcp/127.0.0.1/"$PORT") 2>/dev/null && break
    sleep 0.2
done
socat pty,link="$PTY",raw,echo=0 tcp:127.0.0.1:"$PORT" &
SOCAT=$!

cd src/bin/Debug/net48
if [ "$1" = serial ]; then
    MONO_IOMAP=all LD_PRELOAD="$ROOT/stubs/ptyserial/ptyserial.so" mono EnipTest.exe
else
    MONO_IOMAP=all mono EnipTest.exe
fi
