#!/usr/bin/env bash
# Starts the game server stand-in and the Player; the Player's commands come from standard input.
# Usage: bash example/play.sh [player data folder] [server data folder] < example/session.txt
set -euo pipefail
cd "$(dirname "$0")/.."
data="${1:-playerdata}"
server_data="${2:-stubs/GameServer/data}"
port="${PORT:-5080}"
dotnet build -nologo -v q example/Player.csproj > /dev/null
dotnet build -nologo -v q stubs/GameServer/GameServer.csproj > /dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" "$server_data" &
server=$!
trap 'kill $server 2> /dev/null; wait $server 2> /dev/null || true' EXIT
for _ in $(seq 100); do (echo > "/dev/tcp/127.0.0.1/$port") 2> /dev/null && break; sleep 0.1; done
UNITY_SERVER="http://127.0.0.1:$port" UNITY_DATA="$data" dotnet example/bin/Debug/net10.0/Player.dll
