#!/bin/bash
# Starts GarvaNia as a user does, against the Drive stand-in server on 127.0.0.1.
#   ./start.sh              signed in: writes the stand-in's sign-in token first
#   ./start.sh --no-token   without a token: GarvaNia says "Not signed in"
set -e
cd "$(dirname "$0")"
[ -f build/GarvaNia.exe ] && [ -f build/libuser32.so ] || ./build.sh

PORT=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
export GARVANIA_DRIVE_URL="http://127.0.0.1:$PORT/"
export MONO_IOMAP=all
export PATH="$PWD/stubs/notepad:$PATH"

# The update check asks the stand-in, which serves build/updatefiles/ with a newer version.
sed -i "s#<value>http[^<]*/updatefiles/</value>#<value>${GARVANIA_DRIVE_URL}updatefiles/</value>#" build/GarvaNia.exe.config
mkdir -p build/updatefiles
cp build/GarvaNia.exe build/GarvaNia.exe.config build/updatefiles/
printf '1.0.1' > build/updatefiles/update.txt

# The stand-in for Google's sign-in: a stored token that Google.Apis.Auth reads.
TOKEN_DIR="${XDG_DATA_HOME:-$HOME/.local/share}/google-filedatastore/GarvaNia"
TOKEN_FILE="$TOKEN_DIR/Google.Apis.Auth.OAuth2.Responses.TokenResponse-user"
if [ "$1" = "--no-token" ]; then
    rm -f "$TOKEN_FILE"
else
    mkdir -p "$TOKEN_DIR"
    printf '{"access_token":"stand-in-access","token_type":"Bearer","expires_in":31536000,"refresh_token":"stand-in-refresh","scope":"https://www.googleapis.com/auth/drive","Issued":"%s","IssuedUtc":"%s"}' \
        "$(date +%Y-%m-%dT%H:%M:%S)" "$(date -u +%Y-%m-%dT%H:%M:%SZ)" > "$TOKEN_FILE"
fi

mono build/DriveServer.exe "$PORT" stubs/DriveServer/seed.json build/updatefiles > /dev/null &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
sleep 1

if [ -n "$DISPLAY" ]; then
    mono build/GarvaNia.exe
else
    xvfb-run -a mono build/GarvaNia.exe
fi
# An update restarts GarvaNia through the updater; the server stays until that one ends too.
while pgrep -f "build/GarvaNia.exe" > /dev/null; do sleep 1; done
