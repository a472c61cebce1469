#!/usr/bin/env bash
# Starts the picture server of the electronic map: Debian's vsftpd on 127.0.0.1:21 with the local account
# netview/netview that the CMS stand-in's data file names (installs vsftpd and creates the account when missing).
set -eu
if ! command -v vsftpd >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq vsftpd >/dev/null
fi
id netview >/dev/null 2>&1 || useradd -m -s /bin/bash netview
echo 'netview:netview' | chpasswd
grep -qx /bin/bash /etc/shells || echo /bin/bash >> /etc/shells
mkdir -p /var/run/vsftpd/empty
cat > /etc/vsftpd-netview.conf <<'CONF'
listen=YES
listen_address=127.0.0.1
listen_port=21
local_enable=YES
write_enable=YES
anonymous_enable=NO
pasv_enable=YES
pasv_min_port=30000
pasv_max_port=30100
pasv_address=127.0.0.1
secure_chroot_dir=/var/run/vsftpd/empty
seccomp_sandbox=NO
background=YES
CONF
pgrep -x vsftpd >/dev/null || vsftpd /etc/vsftpd-netview.conf
