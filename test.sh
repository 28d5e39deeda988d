#!/usr/bin/env bash
# The one command that builds everything (the native mesh stand-in included) and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Ralvirix.sln -c Release
dotnet test tests/Ralvirix.Tests/Ralvirix.Tests.csproj -c Release --no-build
