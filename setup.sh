#!/bin/sh
# Installs what the converter needs on Debian and registers the SQLite ODBC driver under the name
# the code asks for ("SQLite3 ODBC Driver", its name on Windows; Debian registers it as "SQLite3").
set -e
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y mono-complete unixodbc libsqliteodbc mdbtools xvfb
odbcinst -q -d -n "SQLite3 ODBC Driver" >/dev/null 2>&1 || printf '[SQLite3 ODBC Driver]\nDriver=libsqlite3odbc.so\n' | odbcinst -i -d -r
