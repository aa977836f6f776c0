#!/usr/bin/env bash
# Builds DalveRex (net48) and its tests, then runs the tests under mono and Xvfb with xunit's console runner.
# Needs: dotnet, mono-complete, xvfb. Last line printed: "N passed, N failed".
set -u
here="$(cd "$(dirname "$0")" && pwd)"
out="$(mktemp -d)"
trap 'rm -rf "$out"' EXIT
if ! dotnet build "$here/DalveRex.WinForms.Tests.csproj" -c Release -nologo -v q > "$out/build.log" 2>&1; then
    grep -E "error" "$out/build.log" | sort -u | head -20
    echo "0 passed, 1 failed"
    exit 1
fi
runner="$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)"
# The program's user settings go to a scratch folder, not to the user's own.
export XDG_DATA_HOME="$out/data" XDG_CONFIG_HOME="$out/config"
# DalveRex talks to IPS on the fixed port 3773, so runs on one machine wait for each other.
flock -w 1200 /tmp/dalverex-winforms-tests.lock xvfb-run -a -s "-screen 0 1024x768x24" timeout -k 10 600 mono "$runner" "$here/bin/Release/net48/DalveRex.WinForms.Tests.dll" \
    -noappdomain -parallel none -xml "$out/results.xml" > "$out/run.log" 2>&1
grep -E "\[FAIL\]|^\s+(System|Xunit|Assert)[^ ]*( :|\(\))|Timed out|=== TEST|Total:" -A1 "$out/run.log" | grep -vE "^\s+at |^--$|Stack Trace:" | head -80
if [ -f "$out/results.xml" ]; then
    count() { grep -o '<assembly [^>]*' "$out/results.xml" | sed -n "s/.* $1=\"\([0-9]*\)\".*/\1/p" | awk '{ s += $1 } END { print s + 0 }'; }
    total=$(count total)
    passed=$(count passed)
    echo "$passed passed, $((total - passed)) failed"
    [ "$total" -gt 0 ] && [ "$passed" = "$total" ]
else
    echo "0 passed, 1 failed"
    exit 1
fi
