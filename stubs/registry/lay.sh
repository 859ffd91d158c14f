#!/usr/bin/env bash
# Stand-in for the registry of a Windows machine with the .NET Framework 1.1, Visual Studio .NET 2003
# and INFORMIXDIR set, in Mono's registry layout. Lays it into the folder $1, to be named by
# MONO_REGISTRY_PATH, with its paths pointing into that folder.
set -e
cp -r "$(dirname "$0")/LocalMachine" "$1"
sed -i "s|@ROOT@|$1|" $(find "$1/LocalMachine" -name values.xml)
mkdir -p "$1/Framework/v1.1.4322"
