#!/usr/bin/env bash
# Stops the stand-in for Gmail's IMAP server that start.sh started.
run=${IMAP_RUN_DIR:-/tmp/gmailbackup-imap}
[ -f "$run/dovecot.conf" ] && doveadm -c "$run/dovecot.conf" stop
