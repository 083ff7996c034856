#!/usr/bin/env bash
# Builds the site and serves it on http://127.0.0.1:8080 (nginx + fastcgi-mono-server4), with the
# payment gateway stand-in (stubs/gateway.py) on http://127.0.0.1:8081.
#   ./run.sh start   serves until Ctrl-C
#   ./run.sh test    serves, runs the tests, then stops
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD
work=$(mktemp -d)
dotnet build src/BrabeFen.csproj -nologo -v q
pids=""
trap 'kill $pids 2>/dev/null; rm -rf "$work"' EXIT
python3 stubs/gateway.py > "$work/gateway.log" 2>&1 & pids="$pids $!"
fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9000 > "$work/mono.log" 2>&1 & pids="$pids $!"
cat > "$work/nginx.conf" <<CONF
daemon off;
pid $work/nginx.pid;
error_log $work/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $work/body;
    server {
        listen 127.0.0.1:8080;
        root $root/src;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
nginx -c "$work/nginx.conf" & pids="$pids $!"
for i in $(seq 120); do curl -sf -o /dev/null http://127.0.0.1:8080/ && break; sleep 1; done
echo "serving on http://127.0.0.1:8080"
if [ "${1:-start}" = test ]; then
    dotnet test tests/BrabeFen.Tests/BrabeFen.Tests.csproj -nologo
else
    wait
fi
