#!/bin/sh
# Runs a command with the stand-ins started (start.sh), then stops them; exits with the command's code.
"$(dirname "$0")/start.sh" || exit 1
"$@"
code=$?
"$(dirname "$0")/stop.sh"
exit $code
