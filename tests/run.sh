#!/usr/bin/env bash
# Builds the library, its stand-ins and the tests, then runs the tests under mono (under Xvfb
# when no display is set) and ends with the line "N passed, N failed".
set -u
cd "$(dirname "$0")/.."
export MONO_IOMAP=all LC_ALL=C.UTF-8
dotnet build tests/WFPCommon.Tests/WFPCommon.Tests.csproj -c Release -nologo -v q || exit 1
display=()
[ -n "${DISPLAY:-}" ] || display=(xvfb-run -a -s "-screen 0 1280x1024x24")
log=$(mktemp)
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
"${display[@]}" mono "$runner" tests/WFPCommon.Tests/bin/Release/net48/WFPCommon.Tests.dll -noshadow "$@" | tee "$log"
status=${PIPESTATUS[0]}
grep -E "Total: [0-9]+" "$log" | tail -1 |
  sed -E 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/\1 \2 \3 \4/' |
  { read -r total errors failed skipped; echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"; }
exit "$status"
