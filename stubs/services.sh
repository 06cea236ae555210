#!/usr/bin/env bash
# Starts the outside hosts the program and its tests need, each only if it is not answering yet:
# Redis (Debian's redis-server, installed if missing), the ERP stand-in (erp.py on 127.0.0.1:5100)
# and Python's smtpd debugging server as the SMTP stand-in on 127.0.0.1:2525.
set -e
here=$(cd "$(dirname "$0")" && pwd)
up() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
if ! up 6379; then
  command -v redis-server >/dev/null || { apt-get update -qq && apt-get install -y -qq redis-server >/dev/null; }
  redis-server --daemonize yes --bind 127.0.0.1 --port 6379 --save "" --appendonly no >/dev/null
fi
up 5100 || { nohup python3 "$here/erp.py" 5100 >"$here/erp.log" 2>&1 & }
up 2525 || { nohup python3 -u -W ignore -m smtpd -n -c DebuggingServer 127.0.0.1:2525 >"${TMPDIR:-/tmp}/valrelio-smtp.log" 2>&1 & }
for port in 6379 5100 2525; do
  for i in $(seq 50); do up $port && break; sleep 0.2; done
  up $port || { echo "port $port is not answering" >&2; exit 1; }
done
