#!/bin/bash
# Runs CMD... (as root) in a private network namespace, as ../shared/lan-notes.md describes,
# beside two stand-in sensors (10.77.0.2 and 10.77.0.3; NO_SENSORS=1 starts none). Build the
# sensor first, outside: dotnet build stubs/SensorStub/SensorStub.csproj
# Sensor output goes to $SENSOR_LOG (default ${TMPDIR:-/tmp}/sensors.log). Exits with CMD's code.
D=$(cd "$(dirname "$0")" && pwd)
[ "$1" = --in-ns ] || exec unshare -n -m "$D/lan.sh" --in-ns "$@"
shift
set -e
mount -t sysfs sysfs /sys
ip link set lo up
ip link add v0 type veth peer name v1
ip link set v0 address 02:00:00:00:00:01
for a in 1 2 3; do ip addr add 10.77.0.$a/24 dev v0; done
ip link set v0 up; ip link set v1 up
ip route add default dev v0
H=$(mktemp)
printf '127.0.0.1 localhost www.maker.example www.partner.example\n::1 localhost\n' >"$H"
mount --bind "$H" /etc/hosts
set +e
export SENSOR_LOG=${SENSOR_LOG:-${TMPDIR:-/tmp}/sensors.log} PATH="$D:$PATH" MONO_IOMAP=all
: >"$SENSOR_LOG"
P=
trap 'kill $P 2>/dev/null; rm -f "$H"' EXIT
trap 'exit 130' INT TERM
if [ "$NO_SENSORS" != 1 ]; then
  S=$D/SensorStub/bin/Debug/net48/SensorStub.exe
  [ -f "$S" ] || { echo "lan.sh: build $S first (dotnet build)" >&2; exit 1; }
  mono "$S" 10.77.0.2 FC:F1:CD:00:00:02 OD5k 300b "line A" "+012.345 mm" >>"$SENSOR_LOG" 2>&1 & P="$P $!"
  mono "$S" 10.77.0.3 00:11:22:00:00:03 OD5k 301c "line B" "-001.500 mm" >>"$SENSOR_LOG" 2>&1 & P="$P $!"
  for i in $(seq 50); do [ "$(grep -c listening "$SENSOR_LOG")" -ge 2 ] && break; sleep 0.2; done
fi
if [ -z "$DISPLAY" ]; then xvfb-run -a "$@"; else "$@"; fi
