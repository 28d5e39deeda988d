#!/usr/bin/env bash
# Stands in for the order-intake FTPS server: Debian's vsftpd on 127.0.0.1 with explicit TLS, one
# test account, the program's two accounts (FtpService of Ralvirix.Services.SolsaLix) and the fixed
# self-signed certificate of this folder (clients pin ftp.cer).
# Usage (as root): ftps-server.sh start | stop     FTPS_PORT overrides the port 2121.
# Runtime files (config, pid, logs) go to run/ beside this script, which git ignores.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
run=$here/run
port=${FTPS_PORT:-2121}
user=ftpuser
pass=ftp-pass-123
dir=/home/$user/in/
# The program's accounts, exactly as FtpService gives them. It uploads under a relative name, so
# their home is the target folder; they share the test account's group and so its files.
program_accounts=("ftp-user-3:<FTP_PASSWORD>" "Sender:<DEV_FTP_PASSWORD>")

case "${1:-}" in
start)
  command -v vsftpd >/dev/null || { echo "ftps-server: vsftpd is missing (apt-get install vsftpd)" >&2; exit 1; }
  mkdir -p "$run" /var/run/vsftpd/empty
  if [ -f "$run/vsftpd.pid" ] && kill -0 "$(cat "$run/vsftpd.pid")" 2>/dev/null; then
    echo "ftps-server: already running (pid $(cat "$run/vsftpd.pid"))"
  else
    # A real account: vsftpd logs local users in through PAM (the shell must be in /etc/shells).
    id "$user" >/dev/null 2>&1 || useradd -m -s /bin/sh "$user"
    echo "$user:$pass" | chpasswd
    mkdir -p "$dir" && chown "$user:" "$dir" && chmod 775 "$dir"
    for account in "${program_accounts[@]}"; do
      name=${account%%:*}
      id "$name" >/dev/null 2>&1 || useradd --badname -M -d "$dir" -g "$user" -s /bin/sh "$name"
      echo "$account" | chpasswd
    done
    # Both clients need require_ssl_reuse=NO; Mono's also strict_ssl_read_eof=NO.
    cat > "$run/vsftpd.conf" <<CONF
listen=YES
listen_ipv6=NO
listen_address=127.0.0.1
listen_port=$port
background=NO
anonymous_enable=NO
local_enable=YES
write_enable=YES
local_umask=002
secure_chroot_dir=/var/run/vsftpd/empty
pam_service_name=vsftpd
connect_from_port_20=NO
pasv_enable=YES
pasv_address=127.0.0.1
pasv_min_port=40000
pasv_max_port=40039
ssl_enable=YES
rsa_cert_file=$here/ftp.pem
rsa_private_key_file=$here/ftp.key
allow_anon_ssl=NO
force_local_logins_ssl=YES
force_local_data_ssl=YES
ssl_sslv2=NO
ssl_sslv3=NO
ssl_tlsv1=NO
require_ssl_reuse=NO
strict_ssl_read_eof=NO
xferlog_enable=YES
xferlog_std_format=NO
vsftpd_log_file=$run/vsftpd.log
CONF
    : > "$run/vsftpd.out"
    # vsftpd writes its fatal errors to fd 0, hence 0>>.
    vsftpd "$run/vsftpd.conf" 0>>"$run/vsftpd.out" >>"$run/vsftpd.out" 2>&1 &
    echo $! > "$run/vsftpd.pid"
    # Up when the port answers and this vsftpd still lives (it exits at once if another
    # program holds the port).
    for i in $(seq 50); do
      sleep 0.1
      (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && sleep 0.2 && kill -0 "$(cat "$run/vsftpd.pid")" 2>/dev/null && break
      if [ "$i" = 50 ] || ! kill -0 "$(cat "$run/vsftpd.pid")" 2>/dev/null; then
        echo "ftps-server: vsftpd did not come up" >&2; cat "$run/vsftpd.out" >&2
        rm -f "$run/vsftpd.pid"; exit 1
      fi
    done
  fi
  echo "FTPS stand-in on 127.0.0.1 port $port (explicit TLS)"
  echo "  account $user / $pass, target folder $dir"
  for account in "${program_accounts[@]}"; do echo "  account ${account%%:*} / ${account#*:}, starts in $dir"; done
  echo "  certificate to pin: $here/ftp.cer"
  ;;
stop)
  if [ -f "$run/vsftpd.pid" ]; then
    kill "$(cat "$run/vsftpd.pid")" 2>/dev/null || true
    rm -f "$run/vsftpd.pid"
  fi
  ;;
*)
  echo "usage: $0 start|stop" >&2
  exit 2
  ;;
esac
