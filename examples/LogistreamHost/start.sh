#!/usr/bin/env bash
# Builds and starts the host example under Mono. Where no cert.pfx is beside the program, makes a
# self-signed one (CN=localhost) with openssl, with the password the MobileCam code loads it with.
# Standard output: the plug-ins' JSON lines; standard input: JSON lines to the plug-ins; log: standard error.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build LogistreamHost.csproj -nologo -v q >&2
out="${LS_BUILD_DIR:+$LS_BUILD_DIR/LogistreamHost/}bin/Debug/net48"
[ "${out:0:1}" = / ] || out="$PWD/$out"
cd "$out"
if [ ! -f cert.pfx ]; then
  tmp=$(mktemp -d)
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=localhost" -keyout "$tmp/key.pem" -out "$tmp/cert.pem" 2>/dev/null
  openssl pkcs12 -export -in "$tmp/cert.pem" -inkey "$tmp/key.pem" -out cert.pfx -passout pass:CERTIFICATE_PASSWORD \
    -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
  rm -rf "$tmp"
fi
MONO_IOMAP=all exec mono LogistreamHost.exe "$@"
