#!/bin/bash
# Builds everything and runs every test.
set -e
cd "$(dirname "$0")"
export TEMP="${TEMP:-/tmp}"

dotnet build src/SFX/SFX.csproj
dotnet test src/CommonUtils/Tests/CommonUtils.Tests.csproj
