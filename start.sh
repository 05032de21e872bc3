#!/usr/bin/env bash
# Starts the two stand-ins (the backend API server on a local port, the VPN service on its pipe),
# then the program pointed at the stand-in API server; under Xvfb when there is no display.
# The stand-ins stop when the program exits.
set -euo pipefail
cd "$(dirname "$0")"

API_PORT="${API_PORT:-5180}"
APPCAST_VERSION="${APPCAST_VERSION:-1.0.0}"

dotnet build ObneRix.sln -v q -nologo
dotnet run --no-build --project stubs/ApiServer -- --port "$API_PORT" --version "$APPCAST_VERSION" &
API_PID=$!
dotnet run --no-build --project stubs/VpnService &
VPN_PID=$!
trap 'kill $API_PID $VPN_PID 2>/dev/null || true' EXIT

export OBNERIX_API_SERVER="http://127.0.0.1:$API_PORT"
if [ -z "${DISPLAY:-}" ]; then
  xvfb-run -a -s "-screen 0 1280x800x24" dotnet run --no-build --project ObneRix.Desktop
else
  dotnet run --no-build --project ObneRix.Desktop
fi
