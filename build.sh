#!/bin/bash
# Restores and builds GarvaNia, the stand-ins and the tests into build/.
set -e
cd "$(dirname "$0")"
dotnet build tests/GarvaNia.Tests.csproj -c Release -nologo -v q
dotnet build stubs/garvaniaupdator/garvaniaupdator.csproj -c Release -nologo -v q
gcc -shared -fPIC -o build/libuser32.so stubs/user32/user32.c
