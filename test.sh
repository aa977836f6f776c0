#!/usr/bin/env bash
# Builds every project and runs every test; prints "N passed, N failed" as its last line.
set -u
cd "$(dirname "$0")"
log=$(mktemp)
passed=0; failed=0
if dotnet build DALVEREX.sln -nologo -v q >"$log" 2>&1; then
  dotnet test tests/DALVEREX.Tests/DALVEREX.Tests.csproj --no-build -nologo 2>&1 | tee "$log"
  p=$(grep -oE "Passed: +[0-9]+" "$log" | awk '{s+=$2} END {print s+0}'); f=$(grep -oE "Failed: +[0-9]+" "$log" | awk '{s+=$2} END {print s+0}')
  grep -q "Passed: \|Failed: " "$log" || f=1
  passed=$((passed + ${p:-0})); failed=$((failed + ${f:-0}))
  if [ -f tests/DalveRex.WinForms.Tests/run.sh ]; then
    bash tests/DalveRex.WinForms.Tests/run.sh 2>&1 | tee "$log"
    line=$(grep -E "^[0-9]+ passed, [0-9]+ failed" "$log" | tail -1)
    if [ -n "$line" ]; then
      passed=$((passed + $(echo "$line" | cut -d' ' -f1))); failed=$((failed + $(echo "$line" | cut -d' ' -f3)))
    else failed=$((failed + 1)); fi
  fi
else
  grep -E "error" "$log" | sort -u | head -50
  failed=1
fi
rm -f "$log"
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
