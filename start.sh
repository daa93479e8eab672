#!/usr/bin/env bash
# Builds everything, starts the shop's web-service stand-in on a free port of 127.0.0.1 (unless
# ZALVOTO_SERVICE_URL already points somewhere) and starts the app in the device stand-in.
# Options go to the device: --data DIR, --locale xx, --tablet, --landscape.
set -e
cd "$(dirname "$0")"
dotnet build ZalvoTo.slnx -v q -nologo >&2
if [ -z "$ZALVOTO_SERVICE_URL" ]; then
  exec 3< <(exec dotnet stubs/RimStoreService/bin/Debug/net10.0/RimStoreService.dll)
  service=$!
  trap 'kill $service 2>/dev/null' EXIT
  read -r ZALVOTO_SERVICE_URL <&3
  export ZALVOTO_SERVICE_URL
  echo "web service: $ZALVOTO_SERVICE_URL" >&2
fi
dotnet stubs/Android/Device/bin/Debug/net10.0/Device.dll "$@"
