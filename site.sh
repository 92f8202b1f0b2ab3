#!/usr/bin/env bash
# 站台：./site.sh start | stop | test
#   start  建置，啟動 MariaDB（未執行時）、建立資料庫與資料表、fastcgi-mono-server4 與 nginx
#   stop   停止 start 啟動的服務
#   test   建置，以全新資料庫啟動站台，執行 tests/，結束時停止所啟動的服務
# 設定：PORT（nginx，預設 8080）、FCGI_PORT（預設 9000）
set -euo pipefail
cd "$(dirname "$0")"

PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
RUN=/tmp/kn-site
SITE_URL="http://127.0.0.1:$PORT"
PAGE1_URL="$SITE_URL/FeedBack3/Modules_Tools/mnt_Tools/Tools_mnt_01.aspx"
PAGE2_URL="$SITE_URL/Modules/Tools/mnt/Tools_mnt_02.aspx"
# 與 src/web.config 的連線字串一致
DB_NAME=kn
DB_USER=kn
DB_PASS=kn

build() {
    dotnet build src/KN.csproj -nologo -v q
}

start_db() {
    if ! mysqladmin ping --silent >/dev/null 2>&1; then
        mkdir -p /run/mysqld
        chown mysql:mysql /run/mysqld
        setsid mysqld_safe > "$RUN/mariadb.log" 2>&1 < /dev/null &
        touch "$RUN/mariadb.started"
        for i in $(seq 60); do
            mysqladmin ping --silent >/dev/null 2>&1 && break
            sleep 1
        done
    fi
    if [ "${1:-}" = fresh ]; then
        mysql -e "DROP DATABASE IF EXISTS $DB_NAME"
    fi
    mysql -e "CREATE DATABASE IF NOT EXISTS $DB_NAME CHARACTER SET utf8mb4;
        CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASS';
        GRANT ALL ON $DB_NAME.* TO '$DB_USER'@'localhost';"
    mysql "$DB_NAME" < db/schema.sql
}

start_site() {
    sed -e "s#@PORT@#$PORT#; s#@FCGI_PORT@#$FCGI_PORT#; s#@ROOT@#$PWD/src#; s#@RUN@#$RUN#" \
        deploy/nginx.conf > "$RUN/nginx.conf"
    setsid fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:"$FCGI_PORT" \
        > "$RUN/fastcgi.log" 2>&1 < /dev/null &
    echo $! > "$RUN/fastcgi.pid"
    nginx -c "$RUN/nginx.conf"
    # 第一次請求時 Mono 編譯 Tools_mnt_01.aspx，等到頁面回應
    for i in $(seq 120); do
        curl -sf -o /dev/null "$PAGE1_URL" && break
        sleep 1
    done
}

start() {
    mkdir -p "$RUN"
    build
    start_db "${1:-}"
    start_site
    echo "$PAGE1_URL"
    echo "$PAGE2_URL"
}

stop() {
    [ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop || true
    [ -f "$RUN/fastcgi.pid" ] && kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null || true
    rm -f "$RUN/fastcgi.pid"
    if [ -f "$RUN/mariadb.started" ]; then
        mysqladmin shutdown || true
        rm -f "$RUN/mariadb.started"
    fi
}

case "${1:-}" in
    start)
        start
        ;;
    stop)
        stop
        ;;
    test)
        stop
        start fresh
        trap stop EXIT
        SITE_URL="$SITE_URL" dotnet test tests/KN.Tests.csproj -nologo
        ;;
    *)
        echo "usage: $0 start|stop|test" >&2
        exit 2
        ;;
esac
