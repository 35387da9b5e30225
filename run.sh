#!/usr/bin/env bash
# ./run.sh       builds and starts the page with PostgreSQL, the stand-in servers, fastcgi-mono-server4 and nginx; stays up until stopped.
# ./run.sh test  builds, starts the same on a fresh database, runs the tests and stops what it started.
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
MODE=${1:-start}
# Queue, mail and log folders as Web.config names them; the database folder beside them.
STATE=/tmp/collateral-modification
PGBIN=/usr/lib/postgresql/15/bin
PGPORT=5440
CONSTR="Host=127.0.0.1;Port=$PGPORT;Database=collateral;Username=postgres"
PSQL=(psql -h 127.0.0.1 -p "$PGPORT" -U postgres -v ON_ERROR_STOP=1 -q)

dotnet build src/CollateralModification.csproj -nologo -v q
dotnet build stubs/Servers/Servers.csproj -nologo -v q

PIDS=()
stop() {
    for pid in "${PIDS[@]}"; do kill "$pid" 2>/dev/null || true; done
    runuser -u postgres -- "$PGBIN/pg_ctl" -D "$STATE/pgdata" -m fast stop >/dev/null 2>&1 || true
}
trap stop EXIT

mkdir -p "$STATE/queues/rms" "$STATE/queues/pg" "$STATE/mail" "$STATE/pgsock"
rm -f "$STATE"/queues/*/*
chown postgres "$STATE/pgsock"
if [ ! -s "$STATE/pgdata/PG_VERSION" ]; then
    mkdir -p "$STATE/pgdata" && chown postgres "$STATE/pgdata"
    runuser -u postgres -- "$PGBIN/initdb" -D "$STATE/pgdata" -A trust -U postgres -E UTF8 --no-locale >/dev/null
fi
runuser -u postgres -- "$PGBIN/pg_ctl" -D "$STATE/pgdata" -l "$STATE/pgdata/server.log" -w \
    -o "-p $PGPORT -c listen_addresses=127.0.0.1 -c unix_socket_directories=$STATE/pgsock" start >/dev/null
if [ "$MODE" = test ]; then
    "${PSQL[@]}" -d postgres -c "DROP DATABASE IF EXISTS collateral"
fi
if ! "${PSQL[@]}" -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname = 'collateral'" | grep -q 1; then
    "${PSQL[@]}" -d postgres -c "CREATE DATABASE collateral"
    "${PSQL[@]}" -d collateral -f db/schema.sql
    "${PSQL[@]}" -d collateral -f stubs/data.sql
fi

mono stubs/Servers/bin/Servers.exe "$STATE/queues/rms" "$STATE/queues/pg" "$CONSTR" > "$STATE/servers.log" 2>&1 &
PIDS+=($!)
fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:9000 > "$STATE/fastcgi.log" 2>&1 &
PIDS+=($!)
sed -e "s|@SRC@|$ROOT/src|" -e "s|@STATE@|$STATE|g" nginx.conf > "$STATE/nginx.conf"
nginx -c "$STATE/nginx.conf" &
PIDS+=($!)

for _ in $(seq 1 60); do
    curl -s -o /dev/null "http://127.0.0.1:8080/CSS/Grid.css" && break
    sleep 1
done

if [ "$MODE" = test ]; then
    dotnet test tests/Tests.csproj -nologo
else
    echo "The page:    http://127.0.0.1:8080/CollateralModification.aspx?Product=NETNET"
    echo "Sign in:     http://127.0.0.1:8080/SignIn.axd?UserId=1001"
    echo "Stop with Ctrl+C."
    wait
fi
