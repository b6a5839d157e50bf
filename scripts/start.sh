#!/bin/bash
# Starts MariaDB (3307), builds the service, serves it with fastcgi-mono-server4 (9000) behind
# nginx (8080), starts the stand-ins in stubs/, waits for the service and prints its base URL.
set -e
cd "$(dirname "$0")/.."
ROOT=$(pwd) RUN=$(pwd)/.run
export PATH="$PATH:/usr/sbin:/sbin"
bash scripts/install.sh
bash scripts/stop.sh
mkdir -p "$RUN/nginx-tmp"

# MariaDB: own data dir; db/schema.sql, db/seed.sql, then each area's db/NN_*.sql, loaded again
# (fresh data dir) whenever any of them changes
SOCK=$RUN/mysql.sock
SQL="mariadb --no-defaults --default-character-set=utf8mb4 --socket=$SOCK -uroot"
DBFILES="db/schema.sql db/seed.sql $(ls db/[0-9]*.sql 2>/dev/null | sort)"
SUM=$(cat $DBFILES 2>/dev/null | md5sum | cut -c1-32)
[ "$(cat "$RUN/db.loaded" 2>/dev/null)" = "$SUM" ] || rm -rf "$RUN/mysql" "$RUN/db.loaded"
if [ ! -d "$RUN/mysql/mysql" ]; then
  mariadb-install-db --no-defaults --user="$(id -un)" --datadir="$RUN/mysql" \
    --auth-root-authentication-method=normal --skip-test-db > "$RUN/mysql-install.log" 2>&1
fi
mariadbd --no-defaults --user="$(id -un)" --datadir="$RUN/mysql" --socket="$SOCK" \
  --pid-file="$RUN/mysqld.pid" --port=3307 --bind-address=127.0.0.1 --skip-name-resolve \
  --lower-case-table-names=1 --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
  --skip-log-bin --log-error="$RUN/mysqld.log" > /dev/null 2>&1 &
for i in $(seq 60); do $SQL -e 'select 1' > /dev/null 2>&1 && break; sleep 1; done
$SQL -e 'select 1' > /dev/null || { tail "$RUN/mysqld.log"; exit 1; }
if [ ! -f "$RUN/db.loaded" ]; then
  for f in $DBFILES; do [ ! -f $f ] || $SQL < $f; done
  echo "$SUM" > "$RUN/db.loaded"
fi

# Build, then FastCGI host and nginx
dotnet build src/EvlaTro.SOA.SSO.csproj -c Debug -nologo -v q
export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$ROOT/src/" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
sed "s|@ROOT@|$ROOT|g" scripts/nginx.conf > "$RUN/nginx.conf"
nginx -p "$RUN/" -e "$RUN/nginx-error.log" -c "$RUN/nginx.conf"

# Stand-ins (each stubs/NAME.py, pid in .run/NAME.pid)
for s in stubs/*.py; do
  n=$(basename "$s" .py)
  python3 "$ROOT/$s" > "$RUN/$n.log" 2>&1 &
  echo $! > "$RUN/$n.pid"
done

i=0
until [ "$(curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:8080/api/Login/Default)" = 200 ]; do
  i=$((i + 1)); [ $i -lt 180 ] || { echo "no answer; see .run/fastcgi.log" >&2; tail "$RUN/fastcgi.log" >&2; exit 1; }
  sleep 1
done
echo http://127.0.0.1:8080
