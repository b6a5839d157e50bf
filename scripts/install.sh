#!/bin/bash
# Installs the Debian packages the service runs on (Mono, FastCGI host, nginx, MariaDB) and the scripts call (python3, curl).
set -e
export PATH="$PATH:/usr/sbin:/sbin"
have() { command -v "$1" >/dev/null 2>&1; }
if have mono && have fastcgi-mono-server4 && have nginx && { have mariadbd || have mysqld; } && have python3 && have curl; then exit 0; fi
SUDO=; [ "$(id -u)" = 0 ] || SUDO=sudo
export DEBIAN_FRONTEND=noninteractive
$SUDO apt-get update
${SUDO:+$SUDO -E} apt-get install -y --no-install-recommends mono-complete mono-fastcgi-server4 nginx-light mariadb-server python3 curl
