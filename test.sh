#!/bin/bash
# Builds everything and runs all tests under mono and Xvfb, with HOME and XDG_DATA_HOME in a temp folder.
set -e
cd "$(dirname "$0")"
./build.sh
RUNNER="${NUGET_PACKAGES:-$HOME/.nuget/packages}/nunit.consolerunner/3.16.3/tools/nunit3-console.exe"
TEST_HOME=$(mktemp -d)
trap 'rm -rf "$TEST_HOME"' EXIT
HOME="$TEST_HOME" XDG_DATA_HOME="$TEST_HOME/data" MONO_IOMAP=all MONO_PATH="$PWD/build" PATH="$PWD/stubs/notepad:$PATH" \
    xvfb-run -a mono "$RUNNER" build/GarvaNia.Tests.dll --noresult --inprocess --domain=None "$@"
