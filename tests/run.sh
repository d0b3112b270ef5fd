#!/usr/bin/env bash
# Builds BackEnd.sln and runs the tests. Installs (if missing) and starts what the tests need:
# MariaDB (playing MySQL) with the test database made from SmartSystem.sql, and the mosquitto MQTT broker.
# Arguments go to dotnet test (e.g. --filter FullyQualifiedName~AccountsTests).
set -euo pipefail
cd "$(dirname "$0")/.."
export PATH="$PATH:/usr/local/sbin:/usr/sbin:/sbin"

need=()
command -v mariadbd >/dev/null 2>&1 || need+=(mariadb-server)
command -v mosquitto >/dev/null 2>&1 || need+=(mosquitto)
if [ ${#need[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi

if ! mariadb-admin ping >/dev/null 2>&1; then
    service mariadb start >/dev/null
fi
if ! (exec 3<>/dev/tcp/127.0.0.1/1883) 2>/dev/null; then
    /usr/sbin/mosquitto -d -p 1883 2>/dev/null || /usr/sbin/mosquitto -d
fi

# The test database and its user; the tests read BACKEND_TEST_DB (a connection string).
db=${BACKEND_TEST_DB_NAME:-backend_test}
mariadb -e "DROP DATABASE IF EXISTS $db; CREATE DATABASE $db DEFAULT CHARACTER SET utf8mb4;
  CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
  GRANT ALL ON *.* TO 'backend'@'127.0.0.1'; FLUSH PRIVILEGES;"
sql=006_ParkSettingManage/Updatedb/SmartSystem.sql
if [ -f "$sql" ]; then
    iconv -f gb2312 -t utf-8 "$sql" | mariadb --default-character-set=utf8mb4 "$db"
fi
export BACKEND_TEST_DB="server=127.0.0.1;port=3306;database=$db;user id=backend;password=backend;Allow User Variables=True;SslMode=None"

dotnet build BackEnd.sln -nologo -v q
out=$(mktemp)
status=0
dotnet test tests/BackEnd.Tests/BackEnd.Tests.csproj --no-build -nologo -v q --logger "console;verbosity=normal" "$@" | tee "$out" || status=$?
passed=$(grep -oP '^\s*Passed:\s*\K[0-9]+' "$out" | tail -n 1 || true)
failed=$(grep -oP '^\s*Failed:\s*\K[0-9]+' "$out" | tail -n 1 || true)
echo "${passed:-0} passed, ${failed:-0} failed"
exit $status
