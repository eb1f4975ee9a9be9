#!/usr/bin/env bash
# Starts the registration dialog example under Mono ("$1" is the product name), with a local
# SMTP server for its mail and, where no printer is, the PDF printer of cups-pdf.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/examples/Registration" -nologo -v q
python3 -m smtpd -n -c DebuggingServer 127.0.0.1:2525 & smtp=$!
trap 'kill $smtp' EXIT
pgrep -x cupsd >/dev/null || cupsd
if ! lpstat -d 2>/dev/null | grep -q "destination:"; then
  lpadmin -p PDF -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_noopt.ppd -E
  lpadmin -d PDF
fi
MONO_IOMAP=all mono "$here/examples/Registration/bin/Debug/net48/Registration.exe" "$@"
