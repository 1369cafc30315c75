#!/usr/bin/env bash
# Starts the game: builds if needed, starts the game server stand-in on a free loopback port and
# runs the player stand-in with http_proxy pointed at it; typed commands come from standard input.
# Setting: GAME_DATA, the data folder (default ./data): server state and the device's files.
set -euo pipefail
cd "$(dirname "$0")"
data=$(mkdir -p "${GAME_DATA:-data}/device" && cd "${GAME_DATA:-data}" && pwd)
player=stubs/Player/bin/Debug/net48/Player.exe
server=stubs/GameServer/bin/Debug/net48/GameServer.exe
if [ ! -f "$player" ] || [ ! -f "$server" ] || [ -n "$(find src stubs -newer "$player" -type f -not -path '*/bin/*' -not -path '*/obj/*' | head -1)" ]; then
	dotnet build Game.sln -nologo -v q >&2
fi
coproc SERVER { exec mono "$server" 0 "$data/server.json" 2>&1; }
trap 'kill "$SERVER_PID" 2>/dev/null || true' EXIT
exec 3<&"${SERVER[0]}"
read -r line <&3
echo "[server] $line"
port=${line##*:}
sed -u 's/^/[server] /' <&3 &
http_proxy="http://127.0.0.1:$port" UNITY_PERSISTENT_DATA_PATH="$data/device" mono "$player"
