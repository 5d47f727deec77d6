#!/usr/bin/env bash
# Starts the stand-in for Gmail's IMAP server (dovecot on 127.0.0.1:993, IMAPS with a certificate
# made here) after seeding its Maildirs anew. Run folder: $IMAP_RUN_DIR (default /tmp/gmailbackup-imap).
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
run=${IMAP_RUN_DIR:-/tmp/gmailbackup-imap}
"$here/stop.sh" >/dev/null 2>&1 || true
rm -rf "$run" && mkdir -p "$run/base" "$run/state" "$run/home"
openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
  -keyout "$run/key.pem" -out "$run/cert.pem" 2>/dev/null
sed "s#@RUN@#$run#g" "$here/dovecot.conf" > "$run/dovecot.conf"
"$here/seed.sh" "$run"
chown -R nobody:nogroup "$run/mail" "$run/home"
dovecot -c "$run/dovecot.conf"
for i in $(seq 1 50); do
  (exec 3<>/dev/tcp/127.0.0.1/993) 2>/dev/null && exit 0
  sleep 0.2
done
echo "dovecot did not start; see $run/dovecot.log" >&2
exit 1
