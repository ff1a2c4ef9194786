#!/usr/bin/env bash
# 构建并启动站点：nginx (127.0.0.1:$PORT) -> fastcgi-mono-server4 (127.0.0.1:$FCGI_PORT)
#   ./start.sh          构建、安装前端包、启动，打印地址和进程号
#   ./start.sh stop     结束本脚本启动的进程
# 环境变量：PORT (默认 8080)、FCGI_PORT (默认 9000)、RUN_DIR (默认 ./run)、NO_BUILD=1 跳过构建、
#           SITE_DIR 站点目录（默认 ./src；测试用其副本）
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
src="$root/src"
site=$(cd "${SITE_DIR:-$src}" && pwd)
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
RUN_DIR=${RUN_DIR:-$root/run}
mkdir -p "$RUN_DIR"
RUN_DIR=$(cd "$RUN_DIR" && pwd)

stop() {
  for f in "$RUN_DIR/nginx.pid" "$RUN_DIR/fastcgi.pid"; do
    if [ -s "$f" ]; then
      pid=$(cat "$f")
      kill "$pid" 2>/dev/null || true
      for _ in $(seq 1 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
      kill -9 "$pid" 2>/dev/null || true
      rm -f "$f"
    fi
  done
}

if [ "${1:-}" = "stop" ]; then stop; echo "stopped"; exit 0; fi

if [ "${NO_BUILD:-}" != "1" ]; then
  dotnet build "$src/Lanravia.Shop.csproj" -nologo -v q
  (cd "$src" && npm ci --no-audit --no-fund --silent)
fi
stop
mkdir -p "$RUN_DIR/tmp" "$site/App_Data/Mail"

cat > "$RUN_DIR/nginx.conf" <<NGINX
user root;
worker_processes 1;
pid $RUN_DIR/nginx.pid;
error_log $RUN_DIR/nginx-error.log;
events { worker_connections 64; }
http {
  include /etc/nginx/mime.types;
  access_log $RUN_DIR/nginx-access.log;
  client_body_temp_path $RUN_DIR/tmp/body;
  fastcgi_temp_path $RUN_DIR/tmp/fastcgi;
  proxy_temp_path $RUN_DIR/tmp/proxy;
  uwsgi_temp_path $RUN_DIR/tmp/uwsgi;
  scgi_temp_path $RUN_DIR/tmp/scgi;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$PORT;
    root $site;
    location /node_modules/jquery/dist/ { try_files \$uri =404; }
    location /scripts/ { try_files \$uri =404; }
    location /upload/ { try_files \$uri =404; }
    location / {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
NGINX

nohup fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:"$FCGI_PORT" \
  >"$RUN_DIR/fastcgi.log" 2>&1 </dev/null &
echo $! > "$RUN_DIR/fastcgi.pid"
for _ in $(seq 1 300); do (echo >/dev/tcp/127.0.0.1/"$FCGI_PORT") 2>/dev/null && break; sleep 0.1; done
nginx -c "$RUN_DIR/nginx.conf" -p "$RUN_DIR" 2>>"$RUN_DIR/nginx-error.log"
for _ in $(seq 1 50); do [ -s "$RUN_DIR/nginx.pid" ] && break; sleep 0.1; done

echo "serving http://127.0.0.1:$PORT/ from $site"
echo "pids: fastcgi-mono-server4 $(cat "$RUN_DIR/fastcgi.pid"), nginx $(cat "$RUN_DIR/nginx.pid")  (stop: ./start.sh stop)"
