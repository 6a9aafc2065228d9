#!/usr/bin/env bash
# Starts Raptor with its stand-ins: the stand-in CD-ROM folder (drive D: holds a sample disc of
# three tones, drive E: is empty), the stand-in FreeDB server on this machine, and Mono with
# MONO_IOMAP=all for the program's backslash paths.
set -e
cd "$(dirname "$0")/.."
dotnet build Main/Main.csproj -nologo -v q
dotnet build stubs/FreeDBServer/FreeDBServer.csproj -nologo -v q
BIN=Main/bin/Debug/net48
CDROM=${RAPTOR_CDROM:-$PWD/stubs/cdrom}
PORT=${FREEDB_PORT:-8880}
if [ ! -d "$CDROM/D" ]; then
	mkdir -p "$CDROM/D" "$CDROM/E"
	for TRACK in 1:5:440 2:7:554 3:9:659; do
		IFS=: read -r NUM LENGTH FREQ <<< "$TRACK"
		ffmpeg -loglevel error -f lavfi -i "sine=frequency=$FREQ:duration=$LENGTH" -ac 2 -ar 44100 -sample_fmt s16 -bitexact "$CDROM/D/track0$NUM.wav"
	done
fi
if [ ! -f "$BIN/config.xml" ]; then
	printf '<?xml version="1.0" encoding="utf-8"?>\n<config><optionmaps><mainoptions TypeName="UI.MainOptionMap" WebAddr="localhost:%s" OurDir="Output" QueryCDDB="true" CreateDir="%%a/%%l/%%t" DefaultOut="MP3" /></optionmaps></config>\n' "$PORT" > "$BIN/config.xml"
fi
mono stubs/FreeDBServer/bin/Debug/net48/FreeDBServer.exe "$PORT" stubs/freedb &
SERVER=$!
trap 'kill $SERVER' EXIT
RAPTOR_CDROM="$CDROM" MONO_IOMAP=all mono "$BIN/Raptor.exe"
