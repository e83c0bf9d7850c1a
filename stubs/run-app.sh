#!/usr/bin/env bash
# Stand-in start: the API stand-in on 127.0.0.1:5080, then the app on the device stand-in with SCRIPT (or commands typed in).
# Usage: stubs/run-app.sh [SCRIPT]
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
answers() { (exec 3<>/dev/tcp/127.0.0.1/5080) 2>/dev/null; }
if answers; then
	echo "127.0.0.1:5080 is already in use: stop what listens there first" >&2
	exit 1
fi
log="$(mktemp)"
trap 'rm -f "$log"' EXIT

dotnet build "$root/stubs/VeldaniaServer" -v q --nologo >"$log" || { cat "$log" >&2; exit 1; }
setsid dotnet run --no-build --project "$root/stubs/VeldaniaServer" -- --urls http://127.0.0.1:5080 >"$log" 2>&1 &
server=$!
trap 'kill -- -"$server" 2>/dev/null || true; wait "$server" 2>/dev/null || true; rm -f "$log"' EXIT

tries=0
until answers; do
	if ! kill -0 "$server" 2>/dev/null || ((++tries > 100)); then
		cat "$log" >&2
		echo "the API stand-in did not start" >&2
		exit 1
	fi
	sleep 0.3
done

dotnet run --project "$root/stubs/AndroidDevice" -- "$@"
