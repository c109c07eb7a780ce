#!/bin/bash
# Builds the module, lays out the site (DNN stand-in host + module) and serves it with nginx in front of
# mono's FastCGI server, both on 127.0.0.1.
#   ./start.sh           build, lay out and start; prints the URL
#   ./start.sh stop      stop both servers of the site
# Environment: PORT (default 8080), SITE (site folder, default ./site), NOBUILD=1 (use the last build),
#              CONFIG (build configuration, default Release).
set -e

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
PORT="${PORT:-8080}"
CONFIG="${CONFIG:-Release}"
SITE="${SITE:-$ROOT/site}"
mkdir -p "$SITE"
SITE="$(cd "$SITE" && pwd)"
RUN="$SITE/.run"

stop_servers() {
    local pids=""
    for f in nginx.pid mono.pid; do
        if [ -f "$RUN/$f" ]; then
            pids="$pids $(cat "$RUN/$f" 2>/dev/null || true)"
        fi
    done
    for pid in $pids; do
        kill "$pid" 2>/dev/null || true
    done
    for pid in $pids; do
        for _ in $(seq 1 50); do
            kill -0 "$pid" 2>/dev/null || break
            sleep 0.1
        done
        kill -9 "$pid" 2>/dev/null || true
    done
    rm -f "$RUN/nginx.pid" "$RUN/mono.pid" "$RUN/mono.sock"
}

if [ "$1" = "stop" ]; then
    stop_servers
    echo "stopped ($SITE)"
    exit 0
fi

# Build
if [ "$NOBUILD" != "1" ]; then
    dotnet build "$ROOT/src/LanraVexNews.csproj" -c "$CONFIG" -nologo -v q
fi
BIN="$ROOT/src/bin/$CONFIG/net48"
if [ ! -f "$BIN/EvriRen.Modules.LanraVexNews.dll" ]; then
    echo "no build in $BIN (run without NOBUILD=1)" >&2
    exit 1
fi

stop_servers

# Lay out the site; App_Data (the database and the mail) is kept between starts.
STUB="$ROOT/stubs/DotNetNuke"
MODULE="$ROOT/src/DesktopModules/LanraVexNews"
rm -rf "$SITE/bin" "$SITE/DesktopModules" "$SITE/controls" "$SITE/App_GlobalResources" "$SITE/Resources" "$SITE/recaptcha" "$SITE/paypal"
mkdir -p "$SITE/bin" "$SITE/App_Data/Mail" "$SITE/Portals/0" "$SITE/DesktopModules/LanraVexNews" \
         "$SITE/Resources/Libraries/jQuery" "$SITE/recaptcha/api" "$RUN/tmp"
cp "$BIN"/*.dll "$SITE/bin/"
cp "$STUB/Default.aspx" "$STUB/Login.aspx" "$STUB/Logoff.aspx" "$STUB/Global.asax" "$STUB/DotNetNuke.sql" "$SITE/"
cp -r "$STUB/controls" "$STUB/App_GlobalResources" "$STUB/images" "$SITE/"
sed "s#@SITE@#$SITE#g; s#@PORT@#$PORT#g" "$STUB/web.config" > "$SITE/web.config"
# Stand-ins of outside services, served by the site itself.
cp "$ROOT/stubs/ReCaptcha/siteverify.ashx" "$SITE/recaptcha/api/"
mkdir -p "$SITE/paypal" && cp "$ROOT/stubs/PayPal/webscr.aspx" "$SITE/paypal/"
# The module's web files (markup, resources, templates, scripts, styles, schema): everything but the C# sources.
(cd "$MODULE" && find . -type f ! -name '*.cs' ! -name '*.csproj' -print0) | \
    (cd "$MODULE" && xargs -0 -r cp --parents -t "$SITE/DesktopModules/LanraVexNews/")
# The seed content's files (the administrator's profile image, documents, gallery images) in the portal's folder.
cp -rn "$MODULE/SeedFiles/." "$SITE/Portals/0/"
if [ -f /usr/share/javascript/jquery/jquery.min.js ]; then
    cp /usr/share/javascript/jquery/jquery.min.js "$SITE/Resources/Libraries/jQuery/jquery.js"
else
    echo "warning: jQuery not found (Debian package libjs-jquery); pages will lack it" >&2
fi
if [ ! -f "$SITE/DesktopModules/LanraVexNews/LanraVexNews.sql" ] && [ ! -f "$SITE/App_Data/LanraVexNews.db" ]; then
    echo "warning: DesktopModules/LanraVexNews/LanraVexNews.sql is missing: the database cannot be created" >&2
fi

# mono's FastCGI server on a unix socket
fastcgi-mono-server4 /applications=/:"$SITE" /socket=unix:"$RUN/mono.sock" \
    /logfile="$RUN/mono-fastcgi.log" /loglevels=Standard > "$RUN/mono.out" 2>&1 &
echo $! > "$RUN/mono.pid"

# nginx in front
NGINX_USER=""
if [ "$(id -u)" = "0" ]; then
    NGINX_USER="user root root;"
fi
cat > "$RUN/nginx.conf" <<EOF
$NGINX_USER
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
daemon on;
events { worker_connections 256; }
http {
    access_log $RUN/nginx-access.log;
    client_body_temp_path $RUN/tmp/body;
    proxy_temp_path $RUN/tmp/proxy;
    fastcgi_temp_path $RUN/tmp/fastcgi;
    uwsgi_temp_path $RUN/tmp/uwsgi;
    scgi_temp_path $RUN/tmp/scgi;
    client_max_body_size 20m;
    server {
        listen 127.0.0.1:$PORT;
        server_name 127.0.0.1;
        root $SITE;
        index Default.aspx;
        location ~ ^/(\.run|bin)/ {
            return 404;
        }
        location / {
            fastcgi_pass unix:$RUN/mono.sock;
            include /etc/nginx/fastcgi_params;
            fastcgi_index Default.aspx;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_read_timeout 300;
        }
    }
}
EOF
if ! nginx -p "$RUN" -c "$RUN/nginx.conf" -e "$RUN/nginx-error.log"; then
    stop_servers
    echo "nginx did not start (is port $PORT free?)" >&2
    exit 1
fi

# Wait until the page answers (the first request compiles the pages and creates the database).
URL="http://127.0.0.1:$PORT/Default.aspx?tabid=1"
for _ in $(seq 1 180); do
    STATUS="$(curl -s -o /dev/null -w '%{http_code}' --max-time 120 "$URL" || true)"
    if [ -n "$STATUS" ] && [ "$STATUS" != "000" ] && [ "$STATUS" != "502" ] && [ "$STATUS" != "504" ]; then
        if [ "$STATUS" != "200" ]; then
            echo "warning: the page answers with HTTP $STATUS (logs in $RUN)" >&2
        fi
        echo "$URL"
        exit 0
    fi
    sleep 1
done
echo "the site did not answer; logs in $RUN" >&2
tail -n 20 "$RUN/mono.out" "$RUN/nginx-error.log" >&2 || true
stop_servers
exit 1
