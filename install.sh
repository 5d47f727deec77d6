#!/usr/bin/env bash
# Installs what the build, the tests and the program need from Debian: Mono (runtime, Windows
# Forms, Mono.Data.Sqlite), xvfb, dovecot-imapd (the IMAP stand-in) and openssl.
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y --no-install-recommends mono-complete xvfb xauth dovecot-imapd openssl
