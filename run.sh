#!/bin/bash
# ./run.sh test: installs what is missing, starts MariaDB, loads the schema, builds and runs the tests.
# ./run.sh start: the same set-up, then serves the site on 127.0.0.1 (nginx + fastcgi-mono-server4).
set -e
cd "$(dirname "$0")"
missing=$(for p in mono-devel mono-fastcgi-server4 nginx-light mariadb-server libgdiplus; do dpkg -s $p >/dev/null 2>&1 || echo $p; done)
if [ -n "$missing" ]; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing
fi
mysqladmin ping >/dev/null 2>&1 || service mariadb start
mysql < src/App_Data/schema.sql
dotnet build stubs -v q -nologo
if [ "$1" = test ]; then
    exec dotnet test tests -nologo
fi
PORT=${PORT:-8080}
RUN=/tmp/forgotpwd-site && mkdir -p $RUN
pkill -f "fastcgi-mono-server4.exe.*$RUN" || true
[ -f $RUN/nginx.pid ] && nginx -p $RUN -c nginx.conf -s stop 2>/dev/null || true
cat > $RUN/nginx.conf <<CONF
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:$PORT;
        root $PWD/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9001;
        }
    }
}
CONF
nohup fastcgi-mono-server4 /applications=/:$PWD/src /socket=tcp:127.0.0.1:9001 /logfile=$RUN/mono.log >$RUN/mono.out 2>&1 &
nginx -p $RUN -c nginx.conf
echo "Forgot password page: http://127.0.0.1:$PORT/ForgotPasswordA.aspx"
