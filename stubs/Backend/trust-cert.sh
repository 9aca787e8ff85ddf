#!/usr/bin/env bash
# Set-up step for the backend stand-in (stubs/Backend): the Stargate client prepends wss://, so the stand-in
# serves TLS. This makes, when missing, a local CA and a server certificate for this machine (127.0.0.1 and
# localhost) in build/Backend/cert (generated, never committed), and makes the CA trusted: in the system store
# (update-ca-certificates, when run as root) and in Mono's store (cert-sync; Mono's TLS checks the server name
# against the DNS names of the certificate, so 127.0.0.1 is also listed as a DNS name). cert-sync makes Mono's
# store equal to the bundle it is given, so it is always given the whole system bundle plus the CA. Each CA made has a
# subject of its own: Mono's store keeps a certificate by its subject and does not replace one of the same subject.
set -euo pipefail
cd "$(dirname "$0")/../.."
dir=build/Backend/cert
mkdir -p "$dir"
if [ ! -f "$dir/server.crt" ] || [ ! -f "$dir/server.key" ] || [ ! -f "$dir/ca.crt" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=ElviDex backend stand-in local CA $(date +%s%N)" \
    -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" \
    -keyout "$dir/ca.key" -out "$dir/ca.crt" 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -subj "/CN=127.0.0.1" -keyout "$dir/server.key" -out "$dir/server.csr" 2>/dev/null
  printf "basicConstraints=CA:FALSE\nkeyUsage=critical,digitalSignature,keyEncipherment\nextendedKeyUsage=serverAuth\nsubjectAltName=IP:127.0.0.1,DNS:127.0.0.1,DNS:localhost\n" > "$dir/server.ext"
  openssl x509 -req -in "$dir/server.csr" -CA "$dir/ca.crt" -CAkey "$dir/ca.key" -CAcreateserial -days 3650 \
    -extfile "$dir/server.ext" -out "$dir/server.crt" 2>/dev/null
  echo "made $dir/server.crt"
fi
system=/etc/ssl/certs/ca-certificates.crt
if [ "$(id -u)" = 0 ] && command -v update-ca-certificates >/dev/null; then
  # one CA file per checkout, so that several checkouts on one machine stay trusted side by side
  cp "$dir/ca.crt" "/usr/local/share/ca-certificates/elvidex-backend-stand-in-$(pwd | sha1sum | cut -c1-8).crt"
  update-ca-certificates >/dev/null 2>&1
  cert-sync --quiet "$system"
else
  cat "$system" "$dir/ca.crt" > "$dir/bundle.crt"
  cert-sync --quiet --user "$dir/bundle.crt"
fi
echo "trusted $dir/ca.crt"
