#!/usr/bin/env bash
# Builds the program and the tests, then runs the tests under Mono (needs DISPLAY set, see README).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/BurnMedia.Tests/BurnMedia.Tests.csproj -nologo -v q
export MONO_IOMAP=all
cd tests/BurnMedia.Tests/bin/Debug/net48
# Mono prints a notice for each stand-in class it loads; it is harmless and filtered out here.
mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe BurnMedia.Tests.dll -noshadow 2>&1 \
  | grep -v -e 'cant resolve internal call' -e 'out of sync' -e 'update, compile' -e 'the other too' \
    -e 'Do not report this' -e 'broken mono install' -e 'If you see other errors' -e 'fix your mono install' -e '^\s*$'
