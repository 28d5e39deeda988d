#!/usr/bin/env bash
# Stands in for the native mesh library at2meshdll (not available here): builds OUTDIR/at2meshdll.dll,
# an ELF shared library exporting the decorated names of exports.txt (see rename_exports.py).
# Usage: build.sh OUTDIR
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
out=${1:?usage: build.sh OUTDIR}
mkdir -p "$out"
tmp=$(mktemp -d "$out/.build.XXXXXX")
trap 'rm -rf "$tmp"' EXIT

g++ -std=c++17 -O2 -fPIC -fvisibility=hidden -Wall -Wextra -c "$here/at2meshdll.cpp" -o "$tmp/at2meshdll.o"
python3 "$here/rename_exports.py" map "$here/exports.txt" > "$tmp/names.map"
# Only the at2m_ functions stay global, then under their placeholder names.
objcopy --wildcard --keep-global-symbol='at2m_*' "$tmp/at2meshdll.o"
objcopy --redefine-syms="$tmp/names.map" "$tmp/at2meshdll.o"
g++ -shared -s -Wl,--hash-style=sysv -Wl,-z,defs -o "$tmp/at2meshdll.dll" "$tmp/at2meshdll.o"
python3 "$here/rename_exports.py" patch "$here/exports.txt" "$tmp/at2meshdll.dll"
mv -f "$tmp/at2meshdll.dll" "$out/at2meshdll.dll"
echo "build.sh: wrote $out/at2meshdll.dll"
