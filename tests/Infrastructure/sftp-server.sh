#!/usr/bin/env bash
# Starts an SFTP server (Debian's openssh-server) on 127.0.0.1:PORT (default 2222) for the SFTP tests,
# with the user sftptest / sftptest. Needs root; installs openssh-server when missing.
set -eu
port=${1:-2222}
dir=/tmp/cylario-sftp-test
[ -x /usr/sbin/sshd ] || DEBIAN_FRONTEND=noninteractive apt-get install -y -qq openssh-server >/dev/null
id sftptest >/dev/null 2>&1 || useradd -m sftptest
echo sftptest:sftptest | chpasswd
if [ -f $dir/sshd.pid ] && kill -0 "$(cat $dir/sshd.pid)" 2>/dev/null; then exit 0; fi
mkdir -p $dir /run/sshd
[ -f $dir/host_key ] || ssh-keygen -q -t ed25519 -N '' -f $dir/host_key
cat > $dir/sshd_config <<CONF
ListenAddress 127.0.0.1
Port $port
HostKey $dir/host_key
PidFile $dir/sshd.pid
PasswordAuthentication yes
KbdInteractiveAuthentication no
UsePAM no
AllowUsers sftptest
Subsystem sftp internal-sftp
CONF
/usr/sbin/sshd -f $dir/sshd_config
