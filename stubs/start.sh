#!/usr/bin/env bash
# Starts the program here against the stand-in OTA server (stubs/ota_server.py): builds it into a
# scratch folder, copies the sample data (stubs/data, stubs/Inventories.xml) and the ResCon.exe
# stand-in there, writes CONFIG.FPW and spider.config, and runs Spider.exe under Mono. The
# stand-in server stops when the program ends.
# Usage: stubs/start.sh [SCRATCH_FOLDER]
set -euo pipefail
repo=$(cd "$(dirname "$0")/.." && pwd)
scratch=${1:-$(mktemp -d /tmp/spider.XXXXXX)}
mkdir -p "$scratch"
scratch=$(cd "$scratch" && pwd)
requestor=spider-demo
password=demo-secret
hotel=DEMO1
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')

dotnet build "$repo/src" -o "$scratch/bin" -nologo -v q
cp -r "$repo/stubs/data" "$scratch/channel"
mkdir -p "$scratch/ifc/internet/spider" "$scratch/interface"
printf 'Default=%s\n' "$scratch" > "$scratch/CONFIG.FPW"
cp "$repo/stubs/Inventories.xml" "$scratch/interface/"
cp "$repo/stubs/ResCon.exe" "$scratch/bin/"
sed -e "s|^onStart=.*|onStart=T|" \
    -e "s|^localPath=.*|localPath=$scratch/|" \
    -e "s|^ifcPath=.*|ifcPath=$scratch/interface/|" \
    -e "s|^requestorID=.*|requestorID=$requestor|" \
    -e "s|^messagePassword=.*|messagePassword=$password|" \
    -e "s|^hotelCode=.*|hotelCode=$hotel|" \
    -e "s|^min=.*|min=1|" \
    -e "s|^Updates=.*|Updates=T|" \
    -e "s|^Rates=.*|Rates=T|" \
    -e "s|^OleDb=.*|OleDb=T|" \
    -e "s|^Reservations=.*|Reservations=T|" \
    -e "s|^Visual Foxpro=.*|Visual Foxpro=T|" \
    -e "s|^confirm=.*|confirm=T|" \
    -e "s|^DNSTest=.*|DNSTest=localhost|" \
    "$repo/src/spider.config" > "$scratch/bin/spider.config"
echo "URL=http://127.0.0.1:$port/" >> "$scratch/bin/spider.config"

python3 "$repo/stubs/ota_server.py" "$port" "$scratch/channel" "$requestor" "$password" "$hotel" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.1; done

echo "Scratch folder: $scratch (log: ifc/internet/spider/spider.Log)"
cd "$scratch/bin"
if [ -n "${DISPLAY:-}" ]; then
  MONO_IOMAP=all mono Spider.exe
else
  MONO_IOMAP=all xvfb-run -a mono Spider.exe
fi
