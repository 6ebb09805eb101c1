#!/bin/bash
# Builds The Merchant and serves it on http://127.0.0.1:$PORT/ with Mono's FastCGI server behind nginx.
# PORT (8080), FASTCGI_PORT (9080) and SITE (the src folder, or a copy of it) may be set.
set -e
ROOT="$(cd "$(dirname "$0")" && pwd)"
PORT="${PORT:-8080}"
FASTCGI_PORT="${FASTCGI_PORT:-9080}"
SITE="$(cd "${SITE:-$ROOT/src}" && pwd)"

dotnet build "$ROOT/src/The_Merchant.csproj" -nologo -v q
if [ ! -f "$SITE/App_Data/merchant.db" ]; then
    sqlite3 "$SITE/App_Data/merchant.db" < "$SITE/App_Data/schema.sql"
fi

RUN="$(mktemp -d)"
mkdir -p "$RUN/logs"
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/logs/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $RUN/body;
    fastcgi_temp_path $RUN/fastcgi;
    proxy_temp_path $RUN/proxy;
    uwsgi_temp_path $RUN/uwsgi;
    scgi_temp_path $RUN/scgi;
    client_max_body_size 20m;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
        }
    }
}
CONF

fastcgi-mono-server4 --applications=/:"$SITE" --socket=tcp:127.0.0.1:$FASTCGI_PORT &
MONO_PID=$!
nginx -c "$RUN/nginx.conf" &
NGINX_PID=$!
trap 'kill $MONO_PID $NGINX_PID 2>/dev/null; wait; rm -rf "$RUN"' EXIT
trap 'exit 0' INT TERM
echo "The Merchant: http://127.0.0.1:$PORT/"
wait -n
