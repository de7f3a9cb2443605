#!/usr/bin/env bash
# Loads db/schema.sql afresh into the database mibera and runs the example.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/setup.sh
PGPASSWORD=mibera psql -q -h 127.0.0.1 -U mibera -d mibera -v ON_ERROR_STOP=1 \
    -c "DROP SCHEMA IF EXISTS public CASCADE; CREATE SCHEMA public;" -f db/schema.sql
dotnet build example/Example.csproj -nologo -v q
mono example/bin/Debug/net48/Example.exe
