#!/usr/bin/env bash
# Builds the plug-in, the stand-ins, the example and the tests, then runs every test.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build LocalStreaming.slnx
out=tests/bin/Debug/net48
status=0
xvfb-run -a mono "$out/xunit.console.exe" "$out/LocalStreaming.Tests.dll" -noshadow -xml "$out/results.xml" || status=$?
sed -n 's/.*<assembly [^>]* passed="\([0-9]*\)" failed="\([0-9]*\)".*/Tests: \1 passed, \2 failed/p' "$out/results.xml"
exit $status
