#!/usr/bin/env bash
# Builds DBAdmin, its stand-ins and the tests, and runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/DBAdmin.Tests/DBAdmin.Tests.csproj -c Release -nologo -v q
export MONO_IOMAP=all
xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/DBAdmin.Tests/bin/Release/net48/DBAdmin.Tests.dll "$@"
