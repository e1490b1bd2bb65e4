#!/bin/bash
# Stand-in for the host's processes server_db.exe and core.exe (the layout script copies it into
# the root under both names). Only as far as WebCore's start needs: it holds its lock file in the
# global locks folder (as GlobalObject.LockFile does) until SIGTERM, so that WebCore sees it
# running, and runs under /bin/bash itself so that its process carries its file's name, by which
# ProcessWatcher finds it; the core itself is the LibClient stand-in.
set -eu
root=$(cd "$(dirname "$0")" && pwd)
case "$(basename "$0")" in
    server_db.exe) guid=8b56a1a5-d88e-4c46-99e9-70d7f580965e ;; # StaticValues.SERVER_DB_LOCKFILE
    core.exe) guid=cabc7b4d-9702-4296-9ebe-a3cb3af12fa1 ;;      # StaticValues.CORE_LOCKFILE
    *) echo "$0: run as server_db.exe or core.exe" >&2; exit 2 ;;
esac
# system_name and system_type from system.private (PlatformDrasazoEnvironment's key and form).
key=$(printf 'SECRET_KEY_PLACEHOLDER_32_BYTES!' | od -An -tx1 | tr -d ' \n')
private=$(openssl enc -d -aes-256-cbc -K "$key" -iv 00000000000000000000000000000000 -nopad -in "$root/system.private")
param() { printf '%s' "$private" | sed -n "s/.*\"$1\": *\"\([^\"]*\)\".*/\1/p"; }
# PlatformDrasazoEnvironment.GlobalLocksPath off Windows.
locks="${TMPDIR:-/tmp}/.tordezo_drasazo_$(param system_name)_$(param system_type)_$(id -u)/drasazo_global_locks"
mkdir -p "$locks"
exec 9>>"$locks/$guid"
flock -n 9 || { echo "$(basename "$0"): already running" >&2; exit 1; }
echo "$(basename "$0") (stand-in): running, pid $$"
sleep infinity &
sleeper=$!
trap 'kill $sleeper; echo "$(basename "$0") (stand-in): stopped"; exit 0' TERM INT
wait $sleeper
