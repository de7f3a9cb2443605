#!/usr/bin/env bash
# Installs what is needed, starts PostgreSQL, builds everything and runs every test.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/setup.sh
dotnet build Mibera.Workflow.sln -nologo -v q
dotnet test tests/Mibera.Workflow.Tests.csproj --no-build -nologo
