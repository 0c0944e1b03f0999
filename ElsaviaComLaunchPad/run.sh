#!/bin/sh
# Starts the launch pad on Linux (Mono): sets HKLM\Software\BrimeNia\ELSAVIA-COM\InstallPath in Mono's
# registry to the programs' output folder bin/ (with a trailing "/", so that "<InstallPath>\X.exe" keeps
# bin/ as the started program's folder), puts the browser stand-in on PATH and runs ElsaviaComLaunchPad.exe
# with MONO_IOMAP=all, on $DISPLAY if set, else under Xvfb.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
csharp -e 'Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\BrimeNia\ELSAVIA-COM", "InstallPath", "'"$root"'/bin/");'
urls=${TMPDIR:-/tmp}/elsavia-browser
"$root/stubs/browser/record-url" --link "$urls" https://www.portal.example http://vendor.example
export PATH="$urls:$PATH" MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then exec mono "$root/bin/ElsaviaComLaunchPad.exe"; fi
exec xvfb-run -a mono "$root/bin/ElsaviaComLaunchPad.exe"
