#!/usr/bin/env bash
# Builds the programs and lays out the root folder of an installed system, outside git:
#   scripts/layout.sh [ROOT]          (ROOT defaults to ./run in the repository, ignored by git)
# Settings (environment): SYSTEM_NAME (tordetra), SYSTEM_TYPE (server), WEB_INTERNAL_PORT (5002),
# WEB_HTTP_PORT (5000), LOCALE (rus), DB_HOST (localhost), DB_PORT (5432), DB_NAME, DB_USER,
# DB_PASSWORD (drasazo), COMP_ID (kept from the existing configdb, else new).
# Writes the user's configdb under ~/.tordezo/drasazo/<SYSTEM_NAME>/<SYSTEM_TYPE>/settings/.
set -euo pipefail
repo=$(cd "$(dirname "$0")/.." && pwd)
root=${1:-$repo/run}
mkdir -p "$root"
root=$(cd "$root" && pwd)

SYSTEM_NAME=${SYSTEM_NAME:-tordetra}
SYSTEM_TYPE=${SYSTEM_TYPE:-server}
WEB_INTERNAL_PORT=${WEB_INTERNAL_PORT:-5002}
WEB_HTTP_PORT=${WEB_HTTP_PORT:-5000}
LOCALE=${LOCALE:-rus}

command -v openssl >/dev/null || { echo "layout: openssl is needed (apt-get install openssl)" >&2; exit 1; }

# AES-256-CBC, zero IV, no padding: the JSON padded with spaces to a multiple of 16 bytes, the form
# TordeTra.Tools.Helpers.DecryptAESFile reads. $1: the key as the code writes it (zero-filled to 32).
hex_key() {
    local key
    key=$(printf '%s' "$1" | od -An -tx1 | tr -d ' \n')
    while [ ${#key} -lt 64 ]; do key=${key}00; done
    printf '%s' "$key"
}
write_aes() {
    local json=$3
    while [ $(( $(printf '%s' "$json" | wc -c) % 16 )) -ne 0 ]; do json="$json "; done
    printf '%s' "$json" | openssl enc -aes-256-cbc -K "$(hex_key "$1")" -iv 00000000000000000000000000000000 -nopad -out "$2"
}
read_aes() {
    openssl enc -d -aes-256-cbc -K "$(hex_key "$1")" -iv 00000000000000000000000000000000 -nopad -in "$2"
}
PRIVATE_KEY='SECRET_KEY_PLACEHOLDER_32_BYTES!'   # PlatformDrasazoEnvironment._systemPrivateSecret
CONFIGDB_KEY='CONFIG_DB_KEY_PLACEHOLDER'         # ConfigDBFileMachine

publish() { # project, output folder
    echo "layout: dotnet publish ${1#"$repo"/} -> ${2#"$root"/}"
    # (the trailing slash: the CLI misreads an output path that ends in "dotnet")
    dotnet publish "$1" -c Release -o "$2/" | { grep -E ' error |rror\(s\)' || true; }
    [ "${PIPESTATUS[0]}" -eq 0 ]
}

# dll/dotnet: WebCore and what it loads, with the app host stand-in.
publish "$repo/009_WebCore/src/WebCore/WebCore.csproj" "$root/dll/dotnet"
install -m 755 "$repo/stubs/AppHost/web_apphost.exe" "$root/dll/dotnet/web_apphost.exe"
# The host's server_db.exe and core.exe (stand-ins).
install -m 755 "$repo/stubs/HostProcesses/host_process.sh" "$root/server_db.exe"
install -m 755 "$repo/stubs/HostProcesses/host_process.sh" "$root/core.exe"

# web: the server, the client in wwwroot, the plug-ins and the report plug-ins.
mkdir -p "$root/web/plugins" "$root/web/reports/plugins"
publish "$repo/013_TordeTra/src/TordeTra.Shell.Server.csproj" "$root/web"
tmp=$(mktemp -d)
publish "$repo/006_TordeTra/src/TordeTra.Shell.Client.csproj" "$tmp"
mkdir -p "$root/web/wwwroot"
cp -r "$tmp/wwwroot/." "$root/web/wwwroot/"
rm -rf "$tmp"
for p in 011_TordeTra/src/ReportsManager.Shared.csproj 010_TordeTraPluginsReportsManager/src/ReportsManager.UI.csproj \
         008_TordeTra/src/ReportsManager.BackEnd.csproj; do
    publish "$repo/$p" "$root/web/plugins"
done
for p in 003_Events/src/Events.csproj 004_Connections/src/Connections.csproj 012_AlarmStatistics/src/AlarmStatistics.csproj; do
    publish "$repo/$p" "$root/web/reports/plugins"
done

# locale/<locale>/ (the .tr files) and assets/ from the projects' folders; missing art named in the
# code gets a blank placeholder.
mkdir -p "$root/locale/$LOCALE" "$root/assets"
for dir in "$repo"/0*/locale "$repo"/0*/assets; do
    cp -r "$dir/." "$root/$(basename "$dir")/"
done
grep -rhoE --include='*.cs' --include='*.razor' --include='*.html' --include='*.css' \
    'assets/[A-Za-z0-9_./-]+\.(png|svg)' "$repo"/0*/ | sort -u | while read -r art; do
    [ -e "$root/$art" ] && continue
    mkdir -p "$(dirname "$root/$art")"
    case $art in
        *.svg) echo '<svg xmlns="http://www.w3.org/2000/svg" width="1" height="1"/>' > "$root/$art" ;;
        *.png) printf '%s' iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg== | base64 -d > "$root/$art" ;;
    esac
done

# The root's files.
touch "$root/.root"
cat > "$root/system.json" <<JSON
{
  "web": {
    "internal_port": "$WEB_INTERNAL_PORT",
    "http_endpoint": "http://localhost:$WEB_HTTP_PORT"
  },
  "locale": "$LOCALE"
}
JSON
write_aes "$PRIVATE_KEY" "$root/system.private" \
    "{\"system_name\": \"$SYSTEM_NAME\", \"system_type\": \"$SYSTEM_TYPE\", \"web\": {\"jwt_security_key\": \"$(openssl rand -hex 32)\", \"backends_auth_pw\": \"$(openssl rand -hex 16)\"}}"

# The user's settings/configdb (PlatformDrasazoEnvironment.ConfigDBFile): the core's database.
settings="$HOME/.tordezo/drasazo/$SYSTEM_NAME/$SYSTEM_TYPE/settings"
mkdir -p "$settings"
if [ -z "${COMP_ID:-}" ] && [ -f "$settings/configdb" ]; then
    COMP_ID=$(read_aes "$CONFIGDB_KEY" "$settings/configdb" | sed -n 's/.*"comp_id": *"\([^"]*\)".*/\1/p')
fi
COMP_ID=${COMP_ID:-$(cat /proc/sys/kernel/random/uuid)}
write_aes "$CONFIGDB_KEY" "$settings/configdb" \
    "{\"comp_id\": \"$COMP_ID\", \"dbms\": 1, \"dboptions\": {\"drasazo\": {\"base\": \"${DB_NAME:-drasazo}\", \"ip\": \"${DB_HOST:-localhost}\", \"login\": \"${DB_USER:-drasazo}\", \"password\": \"${DB_PASSWORD:-drasazo}\", \"port\": \"${DB_PORT:-5432}\"}}}"

echo "layout: root $root ready (settings $settings/configdb, comp_id $COMP_ID)"
echo "layout: start it with: cd $root && ./dll/dotnet/WebCore"
