#!/usr/bin/env bash
# Writes the stand-in's accounts and Maildirs into the run folder given ($1).
# tester@example.com (password secret): INBOX with mail of several dates, Work/Projects, an empty
# folder, a folder with a name over 20 characters holding only a subfolder with mail, and
# "[Gmail]/All Mail" with copies of the INBOX mails. demo@example.com (password secret): 105 mails.
set -euo pipefail
run=$1
printf 'tester@example.com:{PLAIN}secret\ndemo@example.com:{PLAIN}secret\n' > "$run/passwd"

# mail ACCOUNT FOLDER NAME DATE SUBJECT
mail() {
  local dir="$run/mail/$1/$2"
  mkdir -p "$dir/cur" "$dir/new" "$dir/tmp"
  local file="$dir/cur/$3:2,S"
  printf 'From: Sender <sender@example.com>\r\nTo: %s\r\nSubject: %s\r\nDate: %s\r\nMessage-ID: <%s@example.com>\r\n\r\nBody of %s.\r\n' \
    "$1" "$5" "$4" "$3" "$5" > "$file"
  touch -d "$4" "$file"
}
folder() {
  mkdir -p "$run/mail/$1/$2/cur" "$run/mail/$1/$2/new" "$run/mail/$1/$2/tmp"
}

t=tester@example.com
inbox=(
  "1001|Mon, 15 Jan 2024 10:00:00 +0000|Welcome to the team"
  "1002|Sun, 10 Mar 2024 09:30:00 +0000|March report"
  "1003|Thu, 20 Jun 2024 14:00:00 +0000|Summer plans"
  "1004|Mon, 11 Nov 2024 08:15:00 +0000|Invoice November"
  "1005|Wed, 05 Feb 2025 16:45:00 +0000|Meeting notes"
  "1006|Tue, 15 Jul 2025 12:00:00 +0000|Holiday photos"
)
for row in "${inbox[@]}"; do
  IFS='|' read -r id date subject <<< "$row"
  mail $t INBOX "$id" "$date" "$subject"
  mail $t "[Gmail]/All Mail" "$id" "$date" "$subject"
done
mail $t Work/Projects 2001 "Tue, 02 Apr 2024 11:00:00 +0000" "Project plan"
mail $t Work/Projects 2002 "Fri, 03 Jan 2025 15:30:00 +0000" "Project review"
folder $t Empty
mail $t "Archived newsletters of 2024/Sub" 3001 "Mon, 09 Sep 2024 07:00:00 +0000" "Newsletter September"

for i in $(seq 1 105); do
  mail demo@example.com INBOX "$((5000 + i))" "Wed, 01 May 2024 10:00:00 +0000" "Demo mail $i"
done
