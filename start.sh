#!/usr/bin/env bash
# Builds the suite, starts the web service stand-in on localhost and then the program, with the
# device stand-ins pointed at the sample readings in stubs/. The stand-in stops with the program.
set -e
cd "$(dirname "$0")"
dotnet build Security.slnx -v q -nologo > /dev/null
mono stubs/WsrServer/bin/Debug/net48/WsrServer.exe 8731 &
trap 'kill $!' EXIT
sleep 2
export MONO_IOMAP=all
export THERMIC_READING=${THERMIC_READING:-$PWD/stubs/thermic/reading.raw}
mono CYREVIA.Finger.Collector/bin/Debug/net48/CYREVIA.Finger.Collector.exe
