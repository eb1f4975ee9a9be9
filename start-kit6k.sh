#!/usr/bin/env bash
# Starts the KIT6K Utility under Mono, with the update server's and the browser's stand-ins.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/src/SoldaLin.csproj" -nologo -v q
port=${KIT6K_UPDATE_PORT:-8765}
python3 "$here/stubs/update-server.py" "$port" & server=$!
trap 'kill $server' EXIT
export PATH="$here/stubs:$PATH" http_proxy="http://127.0.0.1:$port" MONO_IOMAP=all
mono "$here/src/bin/Debug/net48/SoldaLin.exe"
