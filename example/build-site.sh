#!/bin/bash
# Lays out the example site in SITE_DIR from the built assemblies in BIN_DIR (default: the
# module's build output) and creates its SQLite database from the schemas and example data.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
root=$(dirname "$here")
site=$1
bin=${2:-$root/src/bin/Debug/net48}
module=$site/DesktopModules/LanraVexNews
rm -rf "$site"
mkdir -p "$site/bin" "$site/App_Data" "$module/Search"
cp "$here/Default.aspx" "$here/web.config" "$site/"
cp "$bin"/*.dll "$site/bin/"
cp -r "$root/src/ViewLanraVexNewsSearch.ascx" "$root/src/App_LocalResources" "$module/Search/"
cp -r "$root/src/Templates" "$module/"
cat "$root/stubs/Host.sql" "$root/src/Schema.sql" "$here/data.sql" | sqlite3 "$site/App_Data/news.db"
