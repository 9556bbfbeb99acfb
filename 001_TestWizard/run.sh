#!/usr/bin/env bash
# Starts the wizard under Mono, after `dotnet build All.slnx`: run.sh INSTALL_DIR SAMPLES_DIR
# It registers the device application manager stand-in (stubs/AppManager) in a Mono registry
# folder of its own, and lets the code's backslash paths work.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
export MONO_IOMAP=all MONO_REGISTRY_PATH="$root/.registry"
key="$MONO_REGISTRY_PATH/LocalMachine/software/microsoft/windows/currentversion/app paths/ceappmgr.exe"
mkdir -p "$key"
printf '<values>\n<value name=""\ntype="string">%s</value>\n</values>\n' \
    "$root/stubs/AppManager/bin/Debug/net48/CEAPPMGR.exe" > "$key/values.xml"
exec mono "$root/001_TestWizard/src/bin/Debug/net48/TestWizard.exe" "$@"
