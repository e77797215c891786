#!/usr/bin/env bash
# Builds the solution, checks the size limits and runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
need=()
command -v mono >/dev/null || need+=(mono-devel)
[ -f /usr/lib/mono/4.5/System.Windows.Forms.dll ] || need+=(libmono-system-windows-forms4.0-cil)
[ -e /usr/lib/libgdiplus.so.0 ] || [ -n "$(ls /usr/lib/*/libgdiplus.so.0 2>/dev/null)" ] || need+=(libgdiplus)
command -v xvfb-run >/dev/null || need+=(xvfb xauth)
command -v openssl >/dev/null || need+=(openssl)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y "${need[@]}"
fi
dotnet build Logistream.sln -c Release -nologo -v q
python3 ../shared/limits.py
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
rc=0
xvfb-run -a mono "$runner" tests/bin/Release/net48/Tests.dll -xml tests/bin/result.xml -parallel none || rc=$?
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("tests/bin/result.xml").getroot().find("assembly")
passed = int(a.get("passed")); failed = int(a.get("failed")) + int(a.get("errors", "0"))
print(f"{passed} passed, {failed} failed, {a.get('skipped')} skipped")
PY
exit $rc
