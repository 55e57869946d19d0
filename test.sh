#!/bin/bash
# Builds the module, the DotNetNuke stand-in and the tests, and runs every test under Mono.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj -nologo -v q || exit 1
runner=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow | tee /tmp/lanravexnews-tests.log
status=${PIPESTATUS[0]}
awk '/Tests  Total:/ { gsub(",", ""); print ($3 - $5 - $7 - $9) " passed, " ($5 + $7) " failed" }' /tmp/lanravexnews-tests.log
exit $status
