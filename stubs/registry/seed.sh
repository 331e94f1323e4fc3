#!/usr/bin/env bash
# Stand-in for the product installer's registry entries: writes them into Mono's file-backed
# registry (the folder $MONO_REGISTRY_PATH), which Mono reads in place of the Windows registry.
#   seed.sh ROOT   ROOT is the install folder the entries point at (made if missing)
set -euo pipefail
: "${MONO_REGISTRY_PATH:?set MONO_REGISTRY_PATH to the registry folder}"
root=$(mkdir -p "$1" && cd "$1" && pwd)
mkdir -p "$root/conf" "$root/config" "$root/BOMW8/bin"

# key VALUE-NAME VALUE ... : one string value after another under the key path given first
key() {
  local dir="$MONO_REGISTRY_PATH/LocalMachine/$(echo "$1" | tr 'A-Z\\' 'a-z/')"
  shift
  mkdir -p "$dir"
  {
    echo '<values>'
    while [ $# -gt 1 ]; do
      printf '<value name="%s"\ntype="string">%s</value>\n' "$1" "$2"
      shift 2
    done
    echo '</values>'
  } > "$dir/values.xml"
}

key 'SOFTWARE\SAY Technologies\BOMW8\Agent\Variables' InstallToolsPath "$root/" SRS5CONF "$root/conf"
key 'SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{56234408-C2AB-4319-8905-21991518C8FF}' InstallLocation "$root"

# The stand-in child programs, where the installer puts the real ones: MxMail in the agent's bin,
# BomRouteSelector beside the kicker.
here=$(cd "$(dirname "$0")/../.." && pwd)
cp "$here"/stubs/MxMail/bin/Debug/net48/{MxMail.exe,YamlDotNet.dll} "$root/BOMW8/bin/"
cp "$here/stubs/BomRouteSelector/bin/Debug/net48/BomRouteSelector.exe" "$here/001_BomRouteSelectorKicker/bin/Debug/net48/"

# The report ETL's data folder (configuration and logs), as the agent's installer registers it.
mkdir -p "$root/ProgramData"
key 'SOFTWARE\GarleLia\BOMW8' ProgramData "$root/ProgramData"

# The agent's installer files (install batch and bin) that 003's export copies into a package.
mkdir -p "$root/InstallerFiles/bin"
[ -f "$root/InstallerFiles/install.bat" ] || echo "@echo install" > "$root/InstallerFiles/install.bat"
key 'SOFTWARE\SAY Technologies\BOMW8\EasySettingWizard' InstallerFilesDir "$root/InstallerFiles"
