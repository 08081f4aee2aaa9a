#!/bin/bash
# Starts NortaRel on Linux against the TTP stand-in: builds both, links a socat pty pair as the port, runs the program.
set -e
list=$(realpath "${1:-$(dirname "$0")/example_modules.txt}")
cd "$(dirname "$0")/.."
port=${TTP_PORT:-/dev/ttyUSB0}
tmp=$(mktemp -d)
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait; rm -rf "$tmp"' EXIT

gcc -shared -fPIC -o "$tmp/libnortarel_stub.so" stubs/native/nortarel_stub.c -ldl
dotnet build -nologo -v q src/NortaRel.csproj
dotnet build -nologo -v q stubs/TtpStandIn/TtpStandIn.csproj

socat pty,raw,echo=0,link="$port" pty,raw,echo=0,link="$tmp/ttp" & pids+=($!)
for i in $(seq 50); do [ -e "$port" ] && [ -e "$tmp/ttp" ] && break; sleep 0.1; done
export MONO_REGISTRY_PATH=$tmp/registry
# Background jobs get /dev/null as input unless told otherwise; the stand-in reads go / place from ours.
mono stubs/TtpStandIn/bin/Debug/net48/TtpStandIn.exe "$tmp/ttp" "$port" "$list" 0<&0 & pids+=($!)
for i in $(seq 100); do grep -rqs PortName "$tmp/registry" && break; sleep 0.1; done
LD_PRELOAD=$tmp/libnortarel_stub.so mono src/bin/Debug/net48/NortaRel.exe
