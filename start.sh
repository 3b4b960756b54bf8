#!/usr/bin/env bash
# Starts DBAdmin the way a user runs it here: builds it, creates the SQL Server stand-in's folder
# with the sample GEObüro database, puts GEOBüro.udl pointing at it into the program's folder,
# starts the stand-in mail and upload receivers and runs DBAdmin.exe from its folder.
# Needs a display; here: xvfb-run -a ./start.sh
set -euo pipefail
cd "$(dirname "$0")"
run=${DBADMIN_RUN:-/tmp/dbadmin}
app=$PWD/src/bin/Release/net48
dotnet build src/DBAdmin.csproj -c Release -nologo -v q
# Mono's file and folder dialogs open in ~/Desktop and warn when it is missing.
mkdir -p "$HOME/Desktop"
mkdir -p "$run/server" "$run/mail" "$run/upload" "$run/temp"
mono "$app/SqlServer.exe" -S "$run/server" -d master -i stubs/SqlServer/geobuero.sql
mono "$app/SqlServer.exe" -S "$run/server" -d GEObüro -Q "UPDATE GBParameter SET Wert = REPLACE(Wert, 'C:\GEObuero', '$app') WHERE Name = 'GBEinstellungen'"
python3 - "$run/server" "$app/GEOBüro.udl" <<'PY'
import sys
open(sys.argv[2], 'w', encoding='utf-16', newline='').write(
    '[oledb]\r\n; Everything after this line is an OLE DB initstring\r\n'
    'Provider=SQLOLEDB.1;Integrated Security=SSPI;Persist Security Info=False;'
    'Initial Catalog=GEObüro;Data Source=%s\r\n' % sys.argv[1])
PY
# Point the settings at the local receivers.
sed -i -e 's|key="SmtpHost" value="[^"]*"|key="SmtpHost" value="127.0.0.1"|' \
       -e 's|key="SmtpPort" value="[^"]*"|key="SmtpPort" value="2525"|' \
       -e 's|key="UploadUrl" value="[^"]*"|key="UploadUrl" value="http://127.0.0.1:8099/kundenupload/"|' "$app/DBAdmin.exe.config"
python3 stubs/mailreceiver.py 2525 "$run/mail" & mail=$!
python3 stubs/uploadreceiver.py 8099 "$run/upload" & upload=$!
trap 'kill $mail $upload' EXIT
cd "$app"
Temp="$run/temp" MONO_IOMAP=all mono DBAdmin.exe
