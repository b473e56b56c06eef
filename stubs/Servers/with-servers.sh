#!/usr/bin/env bash
# Runs a command against the stand-in servers: starts stubs/Servers on 127.0.0.1 (port $SERVERS_PORT, default 8888),
# points http_proxy, https_proxy and SSL_CERT_FILE at it for the command, and stops the servers when the command ends.
# The servers write each request they answer to standard output, beside the command's own output.
set -u
here=$(cd "$(dirname "$0")" && pwd)
port=${SERVERS_PORT:-8888}
cert=$(mktemp --suffix=.pem)
dotnet build -v q "$here/Servers.csproj" >/dev/null || exit 1
dotnet "$here/bin/Debug/net10.0/Servers.dll" --port "$port" --cert "$cert" &
pid=$!
trap 'kill $pid 2>/dev/null' EXIT
for _ in $(seq 100); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.1; done
http_proxy=http://127.0.0.1:$port https_proxy=http://127.0.0.1:$port SSL_CERT_FILE=$cert "$@"
