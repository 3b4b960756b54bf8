#!/usr/bin/env bash
# Builds DBAdmin, its stand-ins and the tests, and runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/DBAdmin.Tests/DBAdmin.Tests.csproj -c Release -nologo -v q
export MONO_IOMAP=all
# Mono's file and folder dialogs open in ~/Desktop and warn when it is missing.
mkdir -p "$HOME/Desktop"
results=tests/DBAdmin.Tests/bin/Release/net48/results.xml
rm -f "$results"
xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/DBAdmin.Tests/bin/Release/net48/DBAdmin.Tests.dll -xml "$results" "$@"
# The program can end the process with exit code 0 (Environment.Exit): a run without results failed.
test -s "$results" || { echo "The test run ended before its results were written." >&2; exit 1; }
sed -n 's/.*<assembly [^>]* passed="\([0-9]*\)" failed="\([0-9]*\)".*/\1 passed, \2 failed/p' "$results"
