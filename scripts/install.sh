#!/bin/bash
# Installs the Debian packages the service runs on (Mono, FastCGI host, nginx, MariaDB).
set -e
export PATH="$PATH:/usr/sbin:/sbin"
have() { command -v "$1" >/dev/null 2>&1; }
if have mono && have fastcgi-mono-server4 && have nginx && { have mariadbd || have mysqld; }; then exit 0; fi
SUDO=; [ "$(id -u)" = 0 ] || SUDO=sudo
export DEBIAN_FRONTEND=noninteractive
$SUDO apt-get update
$SUDO -E apt-get install -y --no-install-recommends mono-complete mono-fastcgi-server4 nginx-light mariadb-server
