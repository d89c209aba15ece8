#!/usr/bin/env bash
# Starts the example host window with the stand-ins: bash run.sh PAGEFILE [mobile]
# Needs an X display; where there is none: xvfb-run -a bash run.sh page.txt
set -eu
here=$(cd "$(dirname "$0")" && pwd)
[ $# -ge 1 ] || { echo "usage: bash run.sh PAGEFILE [mobile]" >&2; exit 2; }
dotnet build "$here/ValteTro.slnx" -nologo -v q >&2
port=${STATICMAP_PORT:-8089}
mono "$here/stubs/StaticMap/bin/Debug/net48/StaticMap.exe" "$port" &
server=$!
trap 'kill $server' EXIT
http_proxy=http://127.0.0.1:$port/ mono "$here/example/bin/Debug/net48/Example.exe" "$@"
