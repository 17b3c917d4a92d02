#!/bin/bash
# Builds everything and runs every test: the CommonUtils tests natively (through the CfgMgr32
# stand-in), then the SFX job, published for Windows and run under Wine.
set -e
cd "$(dirname "$0")"
export TEMP="${TEMP:-/tmp}"

mkdir -p out/stubs
gcc -shared -fPIC -o out/stubs/libCfgMgr32.dll.so stubs/cfgmgr32.c
dotnet build src/CommonUtilsExample/CommonUtilsExample.csproj
CFGMGR32_DEVICES="$PWD/src/CommonUtils/Tests/PnPDevices.txt" LD_LIBRARY_PATH="$PWD/out/stubs" \
    dotnet test src/CommonUtils/Tests/CommonUtils.Tests.csproj

# SFX: each run must return the setup program's exit code (its first argument) and leave no
# extract folder in the machine TEMP of a Wine prefix of its own.
case "$(uname -m)" in aarch64) rid=win-arm64 ;; *) rid=win-x64 ;; esac
dotnet publish src/SFX/SFX.csproj -c Release -r "$rid" --self-contained -o out/sfx
export WINEPREFIX="$PWD/out/wineprefix" WINEDEBUG=-all WINEDLLOVERRIDES=conhost.exe=d
rm -rf "$WINEPREFIX"
wineboot --init
passed=0 failed=0
for code in 3 0; do
    rc=0
    wine out/sfx/SFX.exe "$code" || rc=$?
    left=$(find "$WINEPREFIX/drive_c/windows/temp" -mindepth 1 -maxdepth 1 -type d | wc -l)
    if [ "$rc" = "$code" ] && [ "$left" = 0 ]; then
        passed=$((passed + 1))
    else
        echo "SFX.exe $code: exit code $rc, $left extract folder(s) left"
        failed=$((failed + 1))
    fi
done
echo "SFX: $passed passed, $failed failed"
[ "$failed" = 0 ]
