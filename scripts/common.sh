# Shared by scripts/test and scripts/start: paths, prerequisites and the build.
set -euo pipefail
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
RUN="$ROOT/.run"
mkdir -p "$RUN"

install_prerequisites() {
    local missing=()
    command -v mono >/dev/null || missing+=(mono-complete)
    [ -n "${missing[*]}" ] || return 0
    echo "Installing ${missing[*]}"
    export DEBIAN_FRONTEND=noninteractive
    apt-get update -q >/dev/null
    apt-get install -y -q "${missing[@]}" >/dev/null
}

build() {
    dotnet build "$ROOT/ConsolidatedBillingSystem.sln" -nologo -v:q
}
