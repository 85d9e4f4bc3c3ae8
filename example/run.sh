#!/usr/bin/env bash
# Starts the SQL Server stand-in (stubs/SqlServer) on 127.0.0.1, runs the example against it, and stops it.
set -euo pipefail
cd "$(dirname "$0")/.."
port="${PORT:-14330}"
data="$(mktemp -d)"
dotnet build stubs/SqlServer/SqlServer.csproj -v q -nologo >/dev/null
dotnet build example/Example.csproj -v q -nologo >/dev/null
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$port" "$data" &
server=$!
trap 'kill $server 2>/dev/null; rm -rf "$data"' EXIT
for _ in $(seq 50); do (echo >/dev/tcp/127.0.0.1/"$port") 2>/dev/null && break; sleep 0.2; done
dotnet example/bin/Debug/net10.0/Example.dll "Server=127.0.0.1,$port;Database=Example;User Id=sa;Password=x;Encrypt=false;"
