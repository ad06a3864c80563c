#!/usr/bin/env bash
# Builds everything and runs the tests under Mono and Xvfb, installing what is missing first.
# Ends with a line "N passed, N failed" and exits non-zero on any failure.
set -uo pipefail
cd "$(dirname "$0")"
missing=""
for p in mono-devel libmono-system-windows-forms4.0-cil libgdiplus xvfb; do
	dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
	apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null || exit 1
fi
dotnet build example/Example.csproj -c Release -nologo -v q || exit 1
dotnet build tests/Tests.csproj -c Release -nologo -v q || exit 1
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: *//')
export MONO_IOMAP=all
out=$(mktemp)
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
	tests/bin/Release/net48/SysaVo.ChartFX.Statistical.Tests.dll -noappdomain 2>&1 | tee "$out"
status=${PIPESTATUS[0]}
summary=$(grep -E "Total: [0-9]+" "$out" | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
if [ -z "$summary" ]; then total=0; failed=1; errors=0; skipped=0; fi
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$status" -eq 0 ] && [ "$((failed + errors))" -eq 0 ] && [ "$total" -gt 0 ]
