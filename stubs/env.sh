# Sourced before running SAC's programs or tests on Linux under Mono: builds the native
# stand-ins and puts stubs/ in front (libkernel32.so, the msiexec/xcopy/7z scripts).
stubs_dir=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
make -s -C "$stubs_dir" >&2 || return 1
export MONO_IOMAP=all
export LD_LIBRARY_PATH="$stubs_dir/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
export PATH="$stubs_dir/tools:$PATH"
export SAC_STUB_LOG="${SAC_STUB_LOG:-/tmp/SAC/stubs.log}"
