#!/bin/bash
# Builds the module and the tests, runs the tests under Mono with xunit's console runner and prints
# "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build -nologo -v q src/LanraVexNews.csproj && dotnet build -nologo -v q tests/LanraVexNews.Tests.csproj || { echo "0 passed, 1 failed"; exit 1; }
packages=$(dotnet nuget locals global-packages --list | sed -E 's/^global-packages: //')
runner=$(ls -d "$packages"/xunit.runner.console/*/tools/net48/xunit.console.exe 2>/dev/null | head -1)
out=$(mktemp)
mono "$runner" tests/bin/Debug/net48/LanraVexNews.Tests.dll -noshadow -parallel none 2>&1 | tee "$out"
summary=$(grep -E "Total: [0-9]+" "$out" | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
if [ -z "$summary" ]; then echo "0 passed, 1 failed"; exit 1; fi
failed=$((failed + errors))
echo "$((total - failed - skipped)) passed, $failed failed"
[ "$failed" -eq 0 ] && [ "$total" -gt 0 ]
