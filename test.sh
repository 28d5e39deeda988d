#!/usr/bin/env bash
# The one command that builds everything (the native mesh stand-in included) and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Ralvirix.sln -c Release

# Stand-in servers for the tests, all stopped by the one trap below.
standins=$(mktemp -d)
stop_standins() {
  if [ -n "${customer_check_pid:-}" ]; then kill "$customer_check_pid" 2>/dev/null || true; fi
  if [ -n "${ftps_started:-}" ]; then bash stubs/ftps/ftps-server.sh stop; fi
  rm -rf "$standins"
}
trap stop_standins EXIT

# CustomerCheck (stubs/CustomerCheck), listing the one pair the user service tests sign in with.
printf '4711;R-2024-0815\n' > "$standins/customer-pairs.txt"
dotnet stubs/CustomerCheck/bin/Release/net10.0/CustomerCheck.dll "$standins/customer-pairs.txt" > "$standins/customer-check.log" 2>&1 &
customer_check_pid=$!
for i in $(seq 150); do
  kill -0 "$customer_check_pid" 2>/dev/null && (exec 3<>/dev/tcp/127.0.0.1/47816) 2>/dev/null && break
  [ "$i" = 150 ] && { echo "CustomerCheck stand-in did not start:" >&2; cat "$standins/customer-check.log" >&2; exit 1; }
  sleep 0.1
done

# FTPS (stubs/ftps): vsftpd on 127.0.0.1:2121 for the uploader tests, which pin its ftp.cer.
ftps_started=1
bash stubs/ftps/ftps-server.sh start
export FTPS_CER="$PWD/stubs/ftps/ftp.cer"

dotnet test tests/Ralvirix.Tests/Ralvirix.Tests.csproj -c Release --no-build
