#!/usr/bin/env bash
# Stand-in LAN: two network namespaces, A and B, joined by a veth pair with multicast routed onto it,
# so the chat's group 231.3.3.7 never reaches this machine's own network. Each namespace's hosts file
# maps this machine's hostname to that namespace's address (the client's own address) and
# downloads.example to 127.0.0.1 (the stand-in update site, stubs/site).
# Also builds the FlashWindow stand-in (user32.c) when missing.
# Usage: stubs/lan.sh A|B COMMAND [ARG...]   runs COMMAND inside that namespace, with LD_LIBRARY_PATH
# pointing at the stand-in. Run as root; running it again when all exists only runs the command.
set -e
here=$(cd "$(dirname "$0")" && pwd)
[ -f "$here/libuser32.so" ] || gcc -shared -fPIC -o "$here/libuser32.so" "$here/user32.c"
if ! ip netns pids A >/dev/null 2>&1 || ! ip netns pids B >/dev/null 2>&1; then
    ip netns add A
    ip netns add B
    ip link add vethA type veth peer name vethB
    ip link set vethA netns A
    ip link set vethB netns B
fi
for ns in A B; do
    addr=10.77.0.$([ $ns = A ] && echo 1 || echo 2)
    ip -n $ns addr replace $addr/24 dev veth$ns
    ip -n $ns link set lo up
    ip -n $ns link set veth$ns up
    ip -n $ns route replace 224.0.0.0/4 dev veth$ns
    mkdir -p /etc/netns/$ns
    printf '127.0.0.1 localhost downloads.example\n%s %s\n' $addr "$(uname -n)" > /etc/netns/$ns/hosts
done
ns=$1
shift
exec ip netns exec "$ns" env LD_LIBRARY_PATH="$here" "$@"
