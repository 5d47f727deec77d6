#!/usr/bin/env bash
# Builds the solution and runs every test under Mono, with the IMAP stand-in started for the run
# and stopped after it. Prints "N passed, N failed" last; exits non-zero when anything fails.
set -uo pipefail
cd "$(dirname "$0")/.."
rm -f results.xml summary.txt
dotnet build GMailBackup.slnx -c Release -nologo -v q || exit 1
stubs/imap/start.sh || exit 1
trap 'stubs/imap/stop.sh' EXIT
export PATH="$PWD/stubs/bin:$PATH" CHILKAT_IMAP_HOST=127.0.0.1 MONO_IOMAP=all
export IMAP_RUN_DIR=${IMAP_RUN_DIR:-/tmp/gmailbackup-imap}
out=tests/bin/Release/net48
xvfb-run -a -s "-screen 0 1024x768x24" mono "$(cat $out/runner.path)" $out/Tests.dll -noshadow -xml results.xml
rc=$?
python3 - <<'PY' | tee summary.txt || rc=1
import xml.etree.ElementTree as ET
a = ET.parse('results.xml').getroot().find('assembly')
print(f"{a.get('passed')} passed, {a.get('failed')} failed")
PY
exit $rc
