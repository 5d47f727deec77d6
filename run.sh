#!/usr/bin/env bash
# Builds and starts GMailBackup under Mono, with the IMAP stand-in running and the stand-ins of
# the Windows programs it starts (stubs/bin) first on PATH; under xvfb-run when there is no display.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build GMailBackup.slnx -c Release -nologo -v q
stubs/imap/start.sh
export PATH="$PWD/stubs/bin:$PATH" CHILKAT_IMAP_HOST=127.0.0.1 MONO_IOMAP=all
cd src/GMailBackup/bin/Release/net48
if [ -n "${DISPLAY:-}" ]; then
  mono GMailBackup.exe
else
  xvfb-run -a -s "-screen 0 1024x768x24" mono GMailBackup.exe
fi
