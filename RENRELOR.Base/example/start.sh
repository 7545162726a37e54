#!/usr/bin/env bash
# Builds the example site, loads its demo rows into the database that ../db/start.sh started,
# and serves the site on http://127.0.0.1:${1:-8090}/ until stopped.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/Example.Web.csproj" -v q -nologo
psql -h localhost -p "${PGPORT:-55432}" -U postgres -d renrelor -q < "$here/demo.sql"
cd "$here" && exec mono bin/WebHost.exe "$here" "${1:-8090}"
