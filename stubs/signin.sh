#!/usr/bin/env bash
# Stand-in for the sign-in service (not rebuilt): stores a new token for the admin USERNAME in Redis
# under Token:<token> and prints the token. Usage: bash stubs/signin.sh admin
set -e
[ -n "$1" ] || { echo "usage: $0 USERNAME" >&2; exit 2; }
token=$(cat /proc/sys/kernel/random/uuid | tr -d -)
redis-cli -h 127.0.0.1 -p 6379 SET "Token:$token" "$1" EX 86400 >/dev/null
echo "$token"
