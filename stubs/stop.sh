#!/bin/sh
# Stops the stand-ins that start.sh started.
DIR=${VELRIRIA_STUBS:-/tmp/velriria-stubs}
for name in calriria nisa captiva edgepos ftp smtp sqlserver mariadb; do
    if [ -f "$DIR/$name.pid" ]; then
        kill "$(cat "$DIR/$name.pid")" 2>/dev/null
        rm -f "$DIR/$name.pid"
    fi
done
exit 0
