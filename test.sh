#!/usr/bin/env bash
# Builds every project of the solution, then runs all tests (under Mono, windows on Xvfb); ends with "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
source ./env.sh
log=$(mktemp)
{ dotnet build ITiPropertyBrowser2026.sln && dotnet test ITiPropertyBrowser2026.sln --no-build "$@"; } 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
passed=$(grep -oE 'Passed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
failed=$(grep -oE 'Failed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
echo "${passed:-0} passed, ${failed:-0} failed"
rm -f "$log"
[ "$rc" -eq 0 ] && [ "${passed:-0}" -gt 0 ] && [ "${failed:-0}" -eq 0 ]
