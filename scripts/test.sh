#!/bin/bash
# Starts everything, runs the HTTP tests against it, stops everything; last line: "N passed, N failed".
set -e
cd "$(dirname "$0")/.."
export EVLATRO_BASE_URL=${EVLATRO_BASE_URL:-http://127.0.0.1:8080}
TRX=.run/tests.trx
finish() {
  rc=$?
  bash scripts/stop.sh > /dev/null 2>&1 || true
  c=$(grep -o '<Counters [^>]*>' "$TRX" 2>/dev/null || true)
  p=$(echo "$c" | sed -n 's/.* passed="\([0-9]*\)".*/\1/p') f=$(echo "$c" | sed -n 's/.* failed="\([0-9]*\)".*/\1/p')
  echo "${p:-0} passed, ${f:-0} failed"
  [ "$rc" = 0 ] && [ "${f:-0}" = 0 ] && [ -n "$p" ] || exit 1
}
trap finish EXIT
rm -f "$TRX"
bash scripts/start.sh
dotnet test tests/EvlaTro.SOA.SSO.Tests.csproj -nologo --logger "trx;LogFileName=tests.trx" --results-directory .run
