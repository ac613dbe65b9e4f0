#!/usr/bin/env bash
# Builds and starts the example under Mono with the stand-ins: the browser engine
# (MONO_BROWSER_ENGINE=webkit) and Baidu's web services on a loopback port, reached through
# http_proxy. Without a display it runs in Xvfb.
set -e
cd "$(dirname "$0")"
dotnet build MapControl.slnx -nologo -v q
port=${BAIDU_SERVICES_PORT:-18080}
mono stubs/BaiduServices/bin/Debug/net48/BaiduServices.exe "$port" >/dev/null &
trap 'kill $!' EXIT
export MONO_IOMAP=all MONO_BROWSER_ENGINE=webkit http_proxy=http://127.0.0.1:$port
cd example/MapControlDemo/bin/Debug/net48
if [ -n "$DISPLAY" ]; then mono MapControlDemo.exe; else xvfb-run -a mono MapControlDemo.exe; fi
