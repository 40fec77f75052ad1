#!/usr/bin/env bash
# Runner of the highscore server stand-in: serve.sh CMD... installs and starts MariaDB + PHP's built-in server
# (DatabaseController.php on 127.0.0.1:8765, database highscores, user game/game), runs CMD, stops what it started.
set -euo pipefail
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
missing=()
for p in php-cli php-mysql mariadb-server; do dpkg -s "$p" >/dev/null 2>&1 || missing+=("$p"); done
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update -q >/dev/null
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends "${missing[@]}" >/dev/null
fi
db_started= php_pid=
trap '[ -z "$php_pid" ] || kill "$php_pid" 2>/dev/null || true; [ -z "$db_started" ] || mariadb-admin shutdown || true' EXIT
if ! mariadb-admin ping >/dev/null 2>&1; then
    db_started=1
    service mariadb start >/dev/null 2>&1 || (mysqld_safe >/dev/null 2>&1 &)
    for _ in $(seq 60); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS highscores;
CREATE USER IF NOT EXISTS 'game'@'127.0.0.1' IDENTIFIED BY 'game';
CREATE USER IF NOT EXISTS 'game'@'localhost' IDENTIFIED BY 'game';
GRANT ALL ON highscores.* TO 'game'@'127.0.0.1', 'game'@'localhost';
SQL
mariadb highscores < "$here/../../src/Database/g001-16.sql"
served() { (exec 3<>/dev/tcp/127.0.0.1/8765) 2>/dev/null; }
if ! served; then
    php -S 127.0.0.1:8765 -t "$here" >/dev/null 2>&1 &
    php_pid=$!
    for _ in $(seq 50); do served && break; sleep 0.2; done
    served
fi
rc=0; "$@" || rc=$?
exit "$rc"
