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
exec 3< <(exec dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" "$server_data")
server=$!
trap 'kill $server 2> /dev/null; wait 2> /dev/null || true' EXIT
# Waits for the server's "listening" line: a connection while it starts can stop it.
while read -r line <&3; do echo "$line"; [[ $line != *"listening on"* ]] || break; done
cat <&3 &
UNITY_SERVER="http://127.0.0.1:$port" UNITY_DATA="$data" dotnet example/bin/Debug/net10.0/Player.dll
