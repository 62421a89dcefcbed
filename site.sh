#!/bin/bash
# Starts or stops the site on 127.0.0.1:
#   ./site.sh start [SITE_DIR]   builds the solution (not with NO_BUILD=1), starts the SQL Server
#                                stand-in, fastcgi-mono-server4 and nginx, installs the site on its
#                                first start (Install.aspx, as a site owner does) and prints the address
#   ./site.sh stop [SITE_DIR]
# SITE_DIR defaults to RalviRio/src/RalviRio. Ports: SITE_PORT (8080), FCGI_PORT (9000),
# SQL_PORT (14330, written into the ConnStr of SITE_DIR/web.config). Pids and logs: SITE_DIR/App_Data/run.
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
SITE=$(cd "${2:-$ROOT/RalviRio/src/RalviRio}" && pwd)
SITE_PORT=${SITE_PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
SQL_PORT=${SQL_PORT:-14330}
RUN=$SITE/App_Data/run

stop() {
    for p in nginx fcgi sql; do
        if [ -f "$RUN/$p.pid" ]; then
            kill "$(cat "$RUN/$p.pid")" 2>/dev/null || true
            rm -f "$RUN/$p.pid"
        fi
    done
}

# waits until something listens on port $1 (at most 60 s)
wait_port() {
    for _ in $(seq 300); do
        (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
        sleep 0.2
    done
    echo "nothing listens on 127.0.0.1:$1; see $RUN" >&2
    return 1
}

start() {
    [ -n "$NO_BUILD" ] || dotnet build "$ROOT/JustCms.slnx" -v q -nologo
    stop
    mkdir -p "$RUN/tmp" "$SITE"/Upfile/{image,file,flash,media,Img}
    sed -i "s/Data Source=127\.0\.0\.1,[0-9]*;/Data Source=127.0.0.1,$SQL_PORT;/" "$SITE/web.config"

    setsid dotnet "$ROOT/stubs/SqlServer/bin/SqlServer.dll" --port "$SQL_PORT" --db "$SITE/App_Data/JustCms.db" \
        --schema "$SITE/App_Data/JustCms.sql" >"$RUN/sql.log" 2>&1 &
    echo $! >"$RUN/sql.pid"
    wait_port "$SQL_PORT"

    # Mono's polling file watcher: pages the admin regenerates (templates, skins, channels) are
    # recompiled when they change even when the machine's inotify instances run out
    MONO_MANAGED_WATCHER=enabled setsid fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:"$FCGI_PORT" >"$RUN/fcgi.log" 2>&1 &
    echo $! >"$RUN/fcgi.pid"
    wait_port "$FCGI_PORT"

    user=""
    [ "$(id -u)" = 0 ] && user="user root;"
    sed -e "s|@USER@|$user|" -e "s|@RUN@|$RUN|g" -e "s|@SITE@|$SITE|g" -e "s|@PORT@|$SITE_PORT|g" \
        -e "s|@FCGI_PORT@|$FCGI_PORT|g" "$ROOT/RalviRio/nginx.conf" >"$RUN/nginx.conf"
    nginx -c "$RUN/nginx.conf"
    wait_port "$SITE_PORT"

    url=http://127.0.0.1:$SITE_PORT/
    # the first request compiles the site
    curl -s -o /dev/null --max-time 300 "${url}Admin/Admin_Login.aspx" || true
    if ! ls "$SITE"/www/*/aspx/index.aspx >/dev/null 2>&1 && [ -f "$SITE/Install.aspx" ]; then
        curl -s -o "$RUN/install.html" --max-time 300 --data-urlencode "txtCmsSiteUrl=$url" \
            --data-urlencode "appprefix=Just" --data-urlencode "adminpass=${ADMIN_PASS:-admin888}" "${url}Install.aspx"
    fi
    echo "Site: ${url}index.aspx (admin: ${url}Admin/Admin_Login.aspx)"
}

case "$1" in
    start) start ;;
    stop) stop ;;
    *) echo "usage: $0 start|stop [SITE_DIR]" >&2; exit 2 ;;
esac
