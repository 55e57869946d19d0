#!/bin/bash
# Builds the module, lays out the example site with a new database in example/site, and
# serves it with fastcgi-mono-server4 behind nginx on 127.0.0.1:PORT (default 8080) until
# stopped with Ctrl+C.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${1:-8080}
dotnet build "$here/../src/LanraVexNews.Search.csproj" -nologo -v q
"$here/build-site.sh" "$here/site"
run=$here/site/run
mkdir -p "$run"
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log $run/nginx-access.log;
    server {
        listen 127.0.0.1:$port;
        root $here/site;
        location / {
            index Default.aspx;
            fastcgi_pass 127.0.0.1:$((port + 1));
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:"$here/site" /socket=tcp:127.0.0.1:$((port + 1)) > "$run/fastcgi.log" 2>&1 &
fastcgi=$!
trap 'kill $fastcgi 2>/dev/null' EXIT
echo "Example site: http://127.0.0.1:$port/Default.aspx?tabid=1"
nginx -c "$run/nginx.conf"
