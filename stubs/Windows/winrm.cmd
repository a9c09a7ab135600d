#!/bin/sh
# Stand-in for the Windows tool winrm.cmd, for FLibWinRM off Windows: it keeps the client's
# TrustedHosts in the file FUNCLIB_WINRM_TRUSTEDHOSTS names (else one in the temp folder),
# prints it for `get winrm/config/client` as winrm does and replaces it for
# `set winrm/config/client @{TrustedHosts="..."}`, exiting 0; anything else exits 1.
file=${FUNCLIB_WINRM_TRUSTEDHOSTS:-${TMPDIR:-/tmp}/funclib-winrm-trustedhosts}
case "$1 $2 $3" in
  "get winrm/config/client ")
    printf 'Client\n    TrustedHosts = %s\n' "$(cat "$file" 2>/dev/null)"
    exit 0 ;;
  "set winrm/config/client @{TrustedHosts="*"}")
    value=${3#@\{TrustedHosts=}
    value=${value%\}}
    printf '%s' "$value" | tr -d '"' > "$file"
    exit 0 ;;
esac
echo "winrm stand-in: unsupported call: $*" >&2
exit 1
