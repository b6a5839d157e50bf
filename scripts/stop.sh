#!/bin/bash
# Stops what start.sh started, by the pid files in .run/ (only processes started from this checkout).
set -e
cd "$(dirname "$0")/.."
ROOT=$(pwd)
for f in .run/*.pid; do
  [ -f "$f" ] || continue
  p=$(cat "$f")
  if [ -n "$p" ] && tr '\0' ' ' < "/proc/$p/cmdline" 2>/dev/null | grep -qF "$ROOT"; then
    kill "$p" 2>/dev/null || true
    for i in $(seq 60); do kill -0 "$p" 2>/dev/null || break; sleep 0.5; done
  fi
  rm -f "$f"
done
