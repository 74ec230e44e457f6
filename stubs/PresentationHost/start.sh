#!/bin/sh
# Starts the Twitter and bit.ly stand-in server on port 8080 and the presentation host example on
# the slides file given (stubs/PresentationHost/example.txt if none). The add-in keeps its files
# in appdata/ at the project's root unless XDG_CONFIG_HOME says otherwise. Build first.
root="$(cd "$(dirname "$0")/../.." && pwd)"
mono "$root/stubs/WebStandIn/bin/Debug/net48/WebStandIn.exe" 8080 --consumer YOUR_CONSUMER_KEY:YOUR_CONSUMER_SECRET --bitly presenter:R_presenter &
trap 'kill $!' EXIT
export XDG_CONFIG_HOME="${XDG_CONFIG_HOME:-$root/appdata}" MONO_HELP_VIEWER="${MONO_HELP_VIEWER:-xchm}"
mono "$root/stubs/PresentationHost/bin/Debug/net48/PresentationHost.exe" "${1:-$root/stubs/PresentationHost/example.txt}"
