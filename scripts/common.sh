# Shared by scripts/test and scripts/start: paths, prerequisites, the build and the services.
# Every service listens on 127.0.0.1 only: MariaDB 3307, the SQL Server stand-in 1433, the outside-services
# stand-in 5080, the mail server 2525 (its mail in .run/mail), the site 8080 (nginx) in front of
# fastcgi-mono-server4 on 9000.
set -euo pipefail
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
RUN="$ROOT/.run"
WEBROOT="$ROOT/ConsolidatedBillingSystem/src/ConsolidatedBillingSystem"
SITE_URL="http://127.0.0.1:8080/"
export MONO_IOMAP=all
mkdir -p "$RUN"

install_prerequisites() {
    local missing=()
    command -v mono >/dev/null || missing+=(mono-complete)
    command -v mariadbd >/dev/null || missing+=(mariadb-server)
    command -v nginx >/dev/null || missing+=(nginx-light)
    command -v fastcgi-mono-server4 >/dev/null || missing+=(mono-fastcgi-server4)
    /usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null || missing+=(python3-aiosmtpd)
    [ -n "${missing[*]}" ] || return 0
    echo "Installing ${missing[*]}"
    export DEBIAN_FRONTEND=noninteractive
    apt-get update -q >/dev/null
    apt-get install -y -q --no-install-recommends "${missing[@]}" >/dev/null
}

build() {
    dotnet build "$ROOT/ConsolidatedBillingSystem.sln" -nologo -v:q
}

# Waits until a TCP port on 127.0.0.1 answers, or fails after $2 seconds.
wait_port() {
    local port=$1 seconds=${2:-60}
    for _ in $(seq "$seconds"); do
        (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && return 0
        sleep 1
    done
    echo "Nothing answers on port $port" >&2
    return 1
}

start_mariadb() {
    if [ ! -d "$RUN/mysql/mysql" ]; then
        mariadb-install-db --datadir="$RUN/mysql" --auth-root-authentication-method=socket --skip-test-db >/dev/null
    fi
    mariadbd --no-defaults --datadir="$RUN/mysql" --socket="$RUN/mysql.sock" --pid-file="$RUN/mysql.pid" \
        --port=3307 --bind-address=127.0.0.1 --lower_case_table_names=1 --user=root \
        --log-error="$RUN/mariadb.log" >/dev/null 2>&1 &
    wait_port 3307
}

load_database() {
    MARIADB_SOCKET="$RUN/mysql.sock" "$ROOT/Database/load"
}

start_sqlserver() {
    dotnet "$ROOT/stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll" >"$RUN/sqlserver.log" 2>&1 &
    wait_port 1433
}

start_remote_services() {
    # polling instead of inotify: a busy machine may have no inotify instances left
    DOTNET_USE_POLLING_FILE_WATCHER=1 dotnet "$ROOT/stubs/RemoteServices/bin/Debug/net10.0/RemoteServices.dll" --urls http://127.0.0.1:5080 >"$RUN/remote-services.log" 2>&1 &
    wait_port 5080
}

start_mail() {
    mkdir -p "$RUN/mail/cur" "$RUN/mail/new" "$RUN/mail/tmp"   # a Maildir: aiosmtpd makes none in a folder that exists
    /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$RUN/mail" >"$RUN/mail.log" 2>&1 &
    wait_port 2525
}

start_site() {
    mkdir -p "$RUN/nginx/tmp"
    # Mono's OleDbConnection (UploadAssessments) throws from its finalizer as well as its constructor; Mono's
    # configuration plus the legacy unhandled-exception policy keeps that finalizer from ending the site.
    sed 's|</configuration>|<runtime><legacyUnhandledExceptionPolicy enabled="1"/></runtime></configuration>|' /etc/mono/config >"$RUN/mono.config"
    MONO_OPTIONS="--config $RUN/mono.config" fastcgi-mono-server4 /applications=/:"$WEBROOT" /socket=tcp:127.0.0.1:9000 >"$RUN/site.log" 2>&1 &
    echo $! >"$RUN/site.pid"
    nginx -p "$RUN/nginx/" -c "$ROOT/scripts/nginx.conf"
    wait_port 9000
    wait_port 8080
    # The first request compiles the pages; it may take a while.
    curl -s -o /dev/null -m 300 "$SITE_URL" || true
}

start_all() {
    stop_all
    start_mariadb
    load_database
    start_sqlserver
    start_remote_services
    start_mail
    start_site
}

stop_all() {
    [ -f "$RUN/nginx/nginx.pid" ] && nginx -p "$RUN/nginx/" -c "$ROOT/scripts/nginx.conf" -s stop 2>/dev/null || true
    [ -f "$RUN/site.pid" ] && kill "$(cat "$RUN/site.pid")" 2>/dev/null || true
    pkill -f "fastcgi-mono-server4.*$WEBROOT" 2>/dev/null || true
    pkill -f "$ROOT/stubs/SqlServer/" 2>/dev/null || true
    pkill -f "aiosmtpd.*$RUN/mail" 2>/dev/null || true
    pkill -f "$ROOT/stubs/RemoteServices/" 2>/dev/null || true
    [ -f "$RUN/mysql.pid" ] && kill "$(cat "$RUN/mysql.pid")" 2>/dev/null || true
    for _ in $(seq 30); do [ -S "$RUN/mysql.sock" ] || break; sleep 1; done
    rm -f "$RUN/site.pid"
}
