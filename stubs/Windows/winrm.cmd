#!/bin/sh
# Stand-in for the Windows tool winrm.cmd, for FLibWinRM off Windows: it accepts the one call
# FLibWinRM makes, setting the client's TrustedHosts, and exits 0; anything else exits 1.
case "$1 $2 $3" in
  "set winrm/config/client @{TrustedHosts="*"}") exit 0 ;;
esac
echo "winrm stand-in: unsupported call: $*" >&2
exit 1
