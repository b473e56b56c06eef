#!/usr/bin/env bash
# Runs a command against the stand-in servers: starts stubs/Servers on a free port of 127.0.0.1, points http_proxy,
# https_proxy and SSL_CERT_FILE at it for the command, and stops the servers when the command ends.
# The servers write each request they answer to standard output, beside the command's own output.
set -u
here=$(cd "$(dirname "$0")" && pwd)
cert=$(mktemp --suffix=.pem)
log=$(mktemp)
dotnet build -v q "$here/Servers.csproj" >/dev/null || exit 1
dotnet "$here/bin/Debug/net10.0/Servers.dll" --port 0 --cert "$cert" > >(tee "$log") &
pid=$!
trap 'kill $pid 2>/dev/null; rm -f "$log"' EXIT
for _ in $(seq 100); do grep -q "listening on" "$log" && break; sleep 0.1; done
port=$(sed -n 's/.*listening on 127.0.0.1:\([0-9]*\).*/\1/p' "$log")
http_proxy=http://127.0.0.1:$port https_proxy=http://127.0.0.1:$port SSL_CERT_FILE=$cert "$@"
