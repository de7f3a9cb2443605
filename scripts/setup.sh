#!/usr/bin/env bash
# Installs Mono and PostgreSQL from Debian, starts the cluster and creates the
# role and the databases (default: mibera and mibera_test) reached on 127.0.0.1.
# Runs as root, on a new machine or again on one where all this is done.
set -euo pipefail
if ! command -v mono >/dev/null || ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete postgresql
fi
VERSION=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_lsclusters -h | grep -q "^$VERSION main" || pg_createcluster "$VERSION" main
pg_ctlcluster "$VERSION" main start 2>/dev/null || true
until pg_isready -h 127.0.0.1 -q; do sleep 1; done
sql() { su postgres -c "psql -qtAc \"$1\""; }
sql "SELECT 1 FROM pg_roles WHERE rolname='mibera'" | grep -q 1 ||
    sql "CREATE ROLE mibera LOGIN PASSWORD 'mibera' SUPERUSER"
for DB_NAME in "${@:-mibera mibera_test}"; do
    for NAME in $DB_NAME; do
        sql "SELECT 1 FROM pg_database WHERE datname='$NAME'" | grep -q 1 || su postgres -c "createdb -O mibera $NAME"
    done
done
