#!/usr/bin/env bash
# Builds the program, the stand-in server and the tests; `./build.sh test` then runs the tests under Mono.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build DravoTia.csproj -nologo -v q
dotnet build stubs/Server/Server.csproj -nologo -v q
dotnet build tests/DravoTia.Tests/DravoTia.Tests.csproj -nologo -v q
if [ "$1" = test ]; then
	cd tests/DravoTia.Tests/bin
	mono xunit.console.exe DravoTia.Tests.dll -parallel none | tee /tmp/dravotia-tests.log
fi
