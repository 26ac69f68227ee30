#!/usr/bin/env bash
# Builds the solution and runs every test project under Mono with the xunit console runner.
set -u
cd "$(dirname "$0")"
dotnet build DraviNix.sln -nologo -v q -clp:ErrorsOnly || exit 1
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
status=0 passed=0 failed=0
for project in $(dotnet sln DraviNix.sln list | grep "^tests/"); do
  name=$(basename "$project" .csproj)
  dll="$(dirname "$project")/bin/Debug/net48/$name.dll"
  out=$(mono "$runner" "$dll" -noshadow 2>&1); rc=$?
  echo "$out"
  total=$(echo "$out" | sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\).*/\1 \2 \3/p' | tail -1)
  set -- ${total:-0 1 0}
  failed=$((failed + $2 + $3)); passed=$((passed + $1 - $2 - $3))
  [ $rc -eq 0 ] || status=1
done
echo "Tests: $passed passed, $failed failed"
[ $failed -eq 0 ] || status=1
exit $status
