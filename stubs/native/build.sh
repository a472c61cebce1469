#!/bin/sh
# Builds the native stand-ins (alarmbox, kernel32, SMSGate, SmsAT, SmsCfg, WebProxy: lib<name>.so, which Mono
# loads for "<name>.dll") and the decoder stand-in program wpdecoder into the directory OUTDIR.
# Usage: build.sh OUTDIR
set -e
here=$(dirname "$0")
out=${1:?usage: build.sh OUTDIR}
mkdir -p "$out"
for n in alarmbox kernel32 SMSGate SmsAT SmsCfg; do
  gcc -shared -fPIC -O2 -o "$out/lib$n.so" "$here/$n/$n.c"
done
gcc -shared -fPIC -O2 -o "$out/libWebProxy.so" "$here/WebProxy/WebProxy.c" -lpthread
gcc -O2 -o "$out/wpdecoder" "$here/WebProxy/decoder.c"
