#!/bin/bash
# build | test | rentemex | installtap [version]: see README.md.
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
OUT=bin/Release/net48
ADDRESS=${SERVER_IP:-127.0.0.1}
export MONO_IOMAP=all

build() {
    for project in 001_InstallTap 002_RenteMex stubs/Tor stubs/Tap tests; do
        dotnet build -c Release --nologo -v q "$ROOT/$project" | grep -E "error|Build succeeded" | sort -u
    done
    gcc -shared -fPIC -o "$ROOT/001_InstallTap/$OUT/libwinstub.so" "$ROOT/stubs/winstub.c"
    mkdir -p "$ROOT/stubs/OpenVPN/bin"
    gcc -O2 -o "$ROOT/stubs/OpenVPN/bin/openvpn.exe" "$ROOT/stubs/OpenVPN/openvpn.c"
}

# Puts the OpenVPN, Tor and TAP installer stand-ins beside the programs in $1.
place() {
    mkdir -p "$1/OpenVPN" "$1/Tor" "$1/Tap"
    install -m 755 "$ROOT/stubs/OpenVPN/bin/openvpn.exe" "$1/OpenVPN/"
    cp "$ROOT/stubs/Tor/$OUT/tor.exe" "$ROOT/stubs/Tor/torrc" "$1/Tor/"
    cp "$ROOT/stubs/Tap/$OUT/tap-windows-9.21.2.exe" "$1/Tap/tap-windows-9.21.2.exe"
    cp "$ROOT/stubs/Tap/$OUT/tap-windows-9.21.2.exe" "$1/Tap/tap-windows-9.9.2_3.exe"
    [ "$1" -ef "$ROOT/001_InstallTap/$OUT" ] || cp "$ROOT/001_InstallTap/$OUT/libwinstub.so" "$1/"
}

registry() {
    csharp -e "foreach (var key in new[] { $1 }) key.Close();" > /dev/null
}

# A certificate for the name $1 (subjectAltName $2) that Mono trusts, in $cert and $key.
certificate() {
    cert=/usr/local/share/ca-certificates/rentemex-api-standin-$1.crt
    key=/etc/ssl/private/rentemex-api-standin-$1.key
    if [ ! -f "$cert" ] || [ ! -f "$key" ]; then
        openssl req -x509 -newkey rsa:2048 -nodes -days 365 -subj "/CN=$1" -addext "subjectAltName=$2" \
            -keyout "$key" -out "$cert" 2> /dev/null
        update-ca-certificates > /dev/null 2>&1
        cert-sync --quiet /etc/ssl/certs/ca-certificates.crt
    fi
}

# The registry keys Windows always has, certificates for servers.example and $ADDRESS, and the API stand-in.
services() {
    registry 'Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"), Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run")'
    certificate servers.example DNS:servers.example
    local servers="$cert $key"
    certificate "$ADDRESS" "IP:$ADDRESS"
    if ! (exec 3<> "/dev/tcp/$ADDRESS/443") 2> /dev/null; then
        python3 "$ROOT/stubs/api/server.py" "$ADDRESS" "$cert" "$key" $servers >> "$ROOT/stubs/api/server.log" 2>&1 &
        for i in $(seq 50); do (exec 3<> "/dev/tcp/$ADDRESS/443") 2> /dev/null && break; sleep 0.2; done
    fi
    export PATH="$ROOT/stubs/path:$PATH"
}

gui() {
    if [ -z "$DISPLAY" ]; then xvfb-run -a "$@"; else "$@"; fi
}

case "$1" in
build)
    build ;;
test)
    build
    place "$ROOT/tests/$OUT"
    services
    cd "$ROOT/tests/$OUT"
    set +e
    gui mono "$ROOT/tests/$OUT/xunit.console.exe" Tests.dll -parallel none -noappdomain | tee "$ROOT/tests/result.txt"
    exit ${PIPESTATUS[0]} ;;
rentemex)
    [ -f "$ROOT/002_RenteMex/$OUT/RenteMex.exe" ] || build
    place "$ROOT/002_RenteMex/$OUT"
    services
    [ -f "$ROOT/002_RenteMex/$OUT/settings.xml" ] || printf '<?xml version="1.0"?>\n<Settings>\n  <ServerIp>%s</ServerIp>\n</Settings>\n' "$ADDRESS" > "$ROOT/002_RenteMex/$OUT/settings.xml"
    cd "$ROOT/002_RenteMex/$OUT"
    gui mono RenteMex.exe ;;
installtap)
    [ -f "$ROOT/001_InstallTap/$OUT/libwinstub.so" ] || build
    place "$ROOT/001_InstallTap/$OUT"
    registry "Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@\"SOFTWARE\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\")"
    csharp -e "Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\", \"CurrentVersion\", \"${2:-6.1}\");" > /dev/null
    cd "$ROOT/001_InstallTap/$OUT"
    mono InstallTap.exe ;;
*)
    echo "usage: $0 build | test | rentemex | installtap [version]" >&2
    exit 2 ;;
esac
