#!/usr/bin/env bash
# Stand-in for the host's database server (called members only): installs PostgreSQL from
# Debian's packages if missing, starts it, makes the role and database, and loads schema.sql.
# Idempotent; run as root. Names: DRASAZO_DB (drasazo), DRASAZO_DB_USER (drasazo),
# DRASAZO_DB_PASSWORD (drasazo); localhost:5432.
set -euo pipefail
cd "$(dirname "$0")"
DB=${DRASAZO_DB:-drasazo}
DB_USER=${DRASAZO_DB_USER:-drasazo}
DB_PASSWORD=${DRASAZO_DB_PASSWORD:-drasazo}

if ! command -v pg_lsclusters >/dev/null || [ -z "$(pg_lsclusters -h 2>/dev/null)" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
if [ -z "$(pg_lsclusters -h)" ]; then
    pg_createcluster "$(ls /usr/lib/postgresql | sort -V | tail -n1)" main
fi

read -r VERSION CLUSTER PORT STATUS _ < <(pg_lsclusters -h | head -n1)
if [ "$STATUS" != online ]; then
    pg_ctlcluster "$VERSION" "$CLUSTER" start
fi

as_postgres() { runuser -u postgres -- psql -p "$PORT" -v ON_ERROR_STOP=1 -qtA "$@"; }
if [ -z "$(as_postgres -c "select 1 from pg_roles where rolname = '$DB_USER'")" ]; then
    as_postgres -c "create role \"$DB_USER\" login password '$DB_PASSWORD'"
fi
if [ -z "$(as_postgres -c "select 1 from pg_database where datname = '$DB'")" ]; then
    as_postgres -c "create database \"$DB\" owner \"$DB_USER\" template template0 encoding 'UTF8' locale 'C.UTF-8'"
fi

PGOPTIONS="-c client_min_messages=warning" PGPASSWORD=$DB_PASSWORD psql -h localhost -p "$PORT" -U "$DB_USER" -d "$DB" -v ON_ERROR_STOP=1 -q -f schema.sql
echo "setup-db: database $DB ready on localhost:$PORT (user $DB_USER)"
