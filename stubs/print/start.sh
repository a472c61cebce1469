#!/usr/bin/env bash
# A print queue for the alarm list's 打印 (it prints to the default printer with no dialog): Debian's CUPS
# scheduler with a raw queue NetViewPrint to /dev/null as the default printer (installs cups-daemon and
# cups-client when missing, starts cupsd when it is not running). Run as root.
set -eu
if ! command -v cupsd >/dev/null || ! command -v lpadmin >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq --no-install-recommends cups-daemon cups-client >/dev/null
fi
running() { lpstat -r 2>/dev/null | grep -q "is running"; }
running || cupsd
for i in $(seq 1 50); do running && break; sleep 0.1; done
lpstat -p NetViewPrint >/dev/null 2>&1 || lpadmin -p NetViewPrint -E -v file:///dev/null -m raw 2>/dev/null
lpadmin -d NetViewPrint
