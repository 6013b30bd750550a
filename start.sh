#!/usr/bin/env bash
# Serves the built site (site/) on http://127.0.0.1:$PORT/ : nginx in front of fastcgi-mono-server4.
# The pages read the database from DB_SERVER, DB_DATABASE, DB_USERNAME and DB_PASSWORD.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
export DB_SERVER=${DB_SERVER:-127.0.0.1} DB_DATABASE=${DB_DATABASE:-dialplans} DB_USERNAME=${DB_USERNAME:-dialplans} DB_PASSWORD=${DB_PASSWORD:-dialplans}
PORT=${PORT:-8080} FASTCGI_PORT=${FASTCGI_PORT:-9000}
run=$(mktemp -d)
sed -e "s|@PORT@|$PORT|; s|@FASTCGI_PORT@|$FASTCGI_PORT|; s|@SITE@|$here/site|" "$here/conf/nginx.conf" > "$run/nginx.conf"
fastcgi-mono-server4 /applications=/:"$here/site" /socket=tcp:127.0.0.1:"$FASTCGI_PORT" &
nginx -p "$run" -c "$run/nginx.conf" -g "daemon off;" &
echo "Serving http://127.0.0.1:$PORT/"
wait
