#!/usr/bin/env bash
# Stand-in for the game's hosted Parse backend: starts and stops the real parse-server package
# (server.js) and a private PostgreSQL cluster, both on 127.0.0.1 only.
# Usage: backend.sh start|stop|status
# Settings (environment): PARSE_PORT (1337), PARSE_MOUNT (/parse), PARSE_PG_PORT (54329),
# PARSE_DATA (./data: cluster, logs, pid file; as root, where PostgreSQL runs as the postgres user, that user's
# home/athletics-parse, as the checkout may lie where it cannot go); server.js also reads PARSE_APP_ID,
# PARSE_REST_KEY, PARSE_MASTER_KEY.
set -euo pipefail
cd "$(dirname "$0")"
export PARSE_PORT="${PARSE_PORT:-1337}" PARSE_MOUNT="${PARSE_MOUNT:-/parse}" PARSE_PG_PORT="${PARSE_PG_PORT:-54329}"
if [ "$(id -u)" = 0 ]; then DEFAULT_DATA="$(getent passwd postgres | cut -d: -f6)/athletics-parse"; else DEFAULT_DATA=data; fi
DATA="$(mkdir -p "${PARSE_DATA:-$DEFAULT_DATA}" && cd "${PARSE_DATA:-$DEFAULT_DATA}" && pwd)"
PG="$DATA/pg"
PGBIN="$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)"
HEALTH="http://127.0.0.1:$PARSE_PORT$PARSE_MOUNT/health"

as_pg() { if [ "$(id -u)" = 0 ]; then (cd / && runuser -u postgres -- "$@"); else "$@"; fi; }
healthy() { curl -fsS --max-time 2 "$HEALTH" 2>/dev/null | grep -q '"status":"ok"'; }
port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$PARSE_PORT") 2>/dev/null; }
pg_running() { [ -f "$PG/PG_VERSION" ] && as_pg "$PGBIN/pg_ctl" -D "$PG" status >/dev/null 2>&1; }
psql_pg() { "$PGBIN/psql" -h 127.0.0.1 -p "$PARSE_PG_PORT" -U postgres -d postgres -qtAX -v ON_ERROR_STOP=1 "$@"; }

start() {
  if healthy; then echo "backend already running at $HEALTH"; return 0; fi
  [ -d node_modules ] || npm ci --no-audit --no-fund
  if [ ! -f "$PG/PG_VERSION" ]; then
    mkdir -p "$PG"
    [ "$(id -u)" != 0 ] || chown postgres: "$PG"
    chmod 700 "$PG"
    as_pg "$PGBIN/initdb" -D "$PG" -U postgres -E UTF8 --locale=C.UTF-8 --auth=trust >/dev/null
  fi
  pg_running || as_pg "$PGBIN/pg_ctl" -D "$PG" -l "$PG/postgres.log" -w \
    -o "-c listen_addresses=127.0.0.1 -p $PARSE_PG_PORT -c unix_socket_directories='' -c fsync=off" start >/dev/null
  [ "$(psql_pg -c "SELECT 1 FROM pg_roles WHERE rolname = 'parse'")" = 1 ] ||
    psql_pg -c "CREATE ROLE parse LOGIN PASSWORD 'parse'"
  [ "$(psql_pg -c "SELECT 1 FROM pg_database WHERE datname = 'parse'")" = 1 ] ||
    psql_pg -c "CREATE DATABASE parse OWNER parse"
  setsid node server.js >>"$DATA/server.log" 2>&1 </dev/null &
  echo $! >"$DATA/server.pid"
  for _ in $(seq 60); do
    if healthy; then echo "backend running at $HEALTH"; return 0; fi
    kill -0 "$(cat "$DATA/server.pid")" 2>/dev/null || break
    sleep 1
  done
  echo "backend did not start; tail of $DATA/server.log:" >&2
  tail -n 30 "$DATA/server.log" >&2
  return 1
}

stop() {
  if [ -f "$DATA/server.pid" ]; then
    kill "$(cat "$DATA/server.pid")" 2>/dev/null || true
    rm -f "$DATA/server.pid"
  fi
  for _ in $(seq 30); do port_open || break; sleep 1; done
  if port_open; then echo "port $PARSE_PORT is still open" >&2; return 1; fi
  if pg_running; then as_pg "$PGBIN/pg_ctl" -D "$PG" -m fast -w stop >/dev/null; fi
  echo "backend stopped"
}

status() {
  if healthy; then echo "backend running at $HEALTH"; else echo "backend not running"; return 1; fi
}

case "${1:-}" in
  start|stop|status) "$1" ;;
  *) echo "usage: $0 start|stop|status" >&2; exit 2 ;;
esac
