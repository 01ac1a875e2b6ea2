#!/bin/sh
# Starts the stand-ins that VelriRia's runs and tests need, on loopback, with their data in a temporary folder
# (VELRIRIA_STUBS, default /tmp/velriria-stubs); what already runs is left running. See README.md.
#   MariaDB                       127.0.0.1:${MARIADB_PORT:-3307}   user velriria / velriria
#   SQL Server stand-in (TDS)     127.0.0.1:${SQLSERVER_PORT:-1433} the same logins, on MariaDB
#   SMTP (Debian python3-aiosmtpd) 127.0.0.1:${SMTP_PORT:-2525} STARTTLS with a certificate made here and trusted by
#                                 the machine and Mono (host name localhost), login velriria / velriria; mails kept
#                                 in $VELRIRIA_STUBS/mail
#   FTP (Debian python3-pyftpdlib) 127.0.0.1:${FTP_PORT:-2121}   login velriria / velriria, files in $VELRIRIA_STUBS/ftp
#   CBE back-office database      the database CBE on MariaDB (cbe.sql)
#   RS back-office database       the database RS on MariaDB (rs.sql), for ODBC through Debian's odbc-mariadb
#   EdgePoS web API (edgepos.py)  127.0.0.1:${EDGEPOS_PORT:-8081}  one back office per API key: $VELRIRIA_STUBS/edgepos/<APIKey>
#   Captiva web API (captiva.py)  127.0.0.1:${CAPTIVA_PORT:-8082}  one folder per site: $VELRIRIA_STUBS/captiva/<vpos_siteid>
#   NISA web service (nisa.py)    127.0.0.1:${NISA_PORT:-8083}     one folder per account: $VELRIRIA_STUBS/nisa/<username>
#   Calriria web API (calriria.py) 127.0.0.1:${CALRIRIA_PORT:-8084} one folder per customer: $VELRIRIA_STUBS/calriria/<id>
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
DIR=${VELRIRIA_STUBS:-/tmp/velriria-stubs}
MARIADB_PORT=${MARIADB_PORT:-3307}
SQLSERVER_PORT=${SQLSERVER_PORT:-1433}
SMTP_PORT=${SMTP_PORT:-2525}
FTP_PORT=${FTP_PORT:-2121}
EDGEPOS_PORT=${EDGEPOS_PORT:-8081}
CAPTIVA_PORT=${CAPTIVA_PORT:-8082}
NISA_PORT=${NISA_PORT:-8083}
CALRIRIA_PORT=${CALRIRIA_PORT:-8084}
SUDO=
[ "$(id -u)" = 0 ] || SUDO="sudo -n"
mkdir -p "$DIR"

running() {
    [ -f "$DIR/$1.pid" ] && kill -0 "$(cat "$DIR/$1.pid")" 2>/dev/null
}

wait_port() {
    python3 - "$1" "$2" <<'PY'
import socket, sys, time
for _ in range(120):
    try:
        socket.create_connection(('127.0.0.1', int(sys.argv[1])), 1).close(); sys.exit(0)
    except OSError:
        time.sleep(0.5)
sys.exit('%s did not start' % sys.argv[2])
PY
}

mariadb_sql() {
    mariadb --no-defaults -S "$DIR/mariadb.sock" -uroot "$@"
}

# MariaDB: the SQL Server stand-in's storage, and the databases of the CBE and RS back offices
if ! running mariadb; then
    fresh=
    if [ ! -d "$DIR/mariadb" ]; then
        mariadb-install-db --no-defaults --user="$(id -un)" --datadir="$DIR/mariadb" --auth-root-authentication-method=normal \
            --skip-test-db --lower-case-table-names=1 > "$DIR/mariadb-install.log" 2>&1
        fresh=1
    fi
    mariadbd --no-defaults --user="$(id -un)" --datadir="$DIR/mariadb" --socket="$DIR/mariadb.sock" --port="$MARIADB_PORT" \
        --bind-address=127.0.0.1 --lower-case-table-names=1 --skip-log-bin --log-error="$DIR/mariadb.log" \
        --pid-file="$DIR/mariadb.pid" > /dev/null 2>&1 &
    wait_port "$MARIADB_PORT" MariaDB
    if [ -n "$fresh" ]; then
        mariadb_sql -e "CREATE USER 'velriria'@'%' IDENTIFIED BY 'velriria'; GRANT ALL ON *.* TO 'velriria'@'%' WITH GRANT OPTION;"
    fi
fi

# CBE and RS back-office databases (cbe.sql, rs.sql), once
for name in cbe rs; do
    if [ -z "$(mariadb_sql -N -e "SHOW DATABASES LIKE '$name'")" ]; then
        mariadb_sql < "$ROOT/stubs/$name.sql"
    fi
done

# SQL Server stand-in
if ! running sqlserver; then
    dotnet build "$ROOT/stubs/SqlServer/SqlServer.csproj" -nologo -v q -o "$DIR/bin/sqlserver" > "$DIR/sqlserver-build.log" 2>&1 \
        || { cat "$DIR/sqlserver-build.log"; exit 1; }
    nohup dotnet "$DIR/bin/sqlserver/SqlServerStandIn.dll" "$SQLSERVER_PORT" 127.0.0.1 "$MARIADB_PORT" > "$DIR/sqlserver.log" 2>&1 &
    echo $! > "$DIR/sqlserver.pid"
    wait_port "$SQLSERVER_PORT" "SQL Server stand-in"
fi

# certificate of the mail server, trusted by the machine (and by Mono, through ca-certificates-mono); its CA has a name
# of its own each time, because Mono files the certificates it trusts by their subject
if [ ! -f "$DIR/tls/server.crt" ]; then
    mkdir -p "$DIR/tls"
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=VelriRia stand-ins CA $(date +%Y%m%d%H%M%S)" \
        -keyout "$DIR/tls/ca.key" -out "$DIR/tls/ca.crt" > /dev/null 2>&1
    openssl req -newkey rsa:2048 -nodes -subj "/CN=localhost" -keyout "$DIR/tls/server.key" -out "$DIR/tls/server.csr" > /dev/null 2>&1
    printf 'subjectAltName=DNS:localhost,IP:127.0.0.1\nbasicConstraints=CA:FALSE\nextendedKeyUsage=serverAuth\n' > "$DIR/tls/server.ext"
    openssl x509 -req -in "$DIR/tls/server.csr" -CA "$DIR/tls/ca.crt" -CAkey "$DIR/tls/ca.key" -CAcreateserial -days 3650 \
        -extfile "$DIR/tls/server.ext" -out "$DIR/tls/server.crt" > /dev/null 2>&1
    $SUDO cp "$DIR/tls/ca.crt" /usr/local/share/ca-certificates/velriria-stubs.crt
    $SUDO update-ca-certificates --fresh > "$DIR/tls/update.log" 2>&1
fi

# SMTP server
if ! running smtp; then
    mkdir -p "$DIR/mail/tmp" "$DIR/mail/new" "$DIR/mail/cur"
    nohup /usr/bin/python3 -W ignore "$ROOT/stubs/smtp.py" "$SMTP_PORT" "$DIR/tls/server.crt" "$DIR/tls/server.key" "$DIR/mail" \
        velriria velriria > "$DIR/smtp.log" 2>&1 &
    echo $! > "$DIR/smtp.pid"
    wait_port "$SMTP_PORT" "SMTP server"
fi

# FTP server
if ! running ftp; then
    mkdir -p "$DIR/ftp"
    nohup /usr/bin/python3 "$ROOT/stubs/ftp.py" "$FTP_PORT" "$DIR/ftp" velriria velriria > "$DIR/ftp.log" 2>&1 &
    echo $! > "$DIR/ftp.pid"
    wait_port "$FTP_PORT" "FTP server"
fi

# web API stand-ins: EdgePoS, Captiva, NISA, Calriria
for api in "edgepos $EDGEPOS_PORT" "captiva $CAPTIVA_PORT" "nisa $NISA_PORT" "calriria $CALRIRIA_PORT"; do
    set -- $api
    if ! running "$1"; then
        mkdir -p "$DIR/$1"
        nohup /usr/bin/python3 "$ROOT/stubs/$1.py" "$2" "$DIR/$1" > "$DIR/$1.log" 2>&1 &
        echo $! > "$DIR/$1.pid"
        wait_port "$2" "$1 web API"
    fi
done
