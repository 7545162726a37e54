#!/usr/bin/env bash
# Starts a throwaway PostgreSQL cluster on this machine (localhost, port $PGPORT, default 55432)
# and loads schema.sql into the database "renrelor". Any cluster it started before is replaced.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${PGPORT:-55432}
data=${PGDATA_DIR:-/tmp/renrelor-pg}
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
as_user() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
if [ -f "$data/postmaster.pid" ]; then as_user "$bin/pg_ctl" -D "$data" -m fast stop || true; fi
rm -rf "$data"; mkdir -p "$data"
[ "$(id -u)" = 0 ] && chown postgres "$data"
as_user "$bin/initdb" -D "$data" -U postgres -A trust -E UTF8 >/dev/null
as_user "$bin/pg_ctl" -D "$data" -l "$data/log" -o "-p $port -k /tmp -c listen_addresses=localhost" -w start >/dev/null
as_user "$bin/psql" -h localhost -p "$port" -U postgres -q -c "CREATE DATABASE renrelor"
as_user "$bin/psql" -h localhost -p "$port" -U postgres -d renrelor -q -v ON_ERROR_STOP=1 < "$here/schema.sql"
echo "PostgreSQL on localhost:$port, database renrelor"
