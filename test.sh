#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono, in Xvfb, with the browser engine stand-in.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build MapControl.slnx -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
export MONO_IOMAP=all MONO_BROWSER_ENGINE=webkit
cd tests/MapControl.Tests/bin/Debug/net48
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" MapControl.Tests.dll -parallel none
