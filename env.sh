# Sourced by the README's commands: what the programs and tests need from the environment on Linux.
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
export MONO_IOMAP=all
export LocalAppData="${LocalAppData:-$here/.run/LocalAppData}"
export Public="${Public:-$here/.run/Public}"
mkdir -p "$LocalAppData" "$Public/Documents"
# A display is up when its lock names a live X server (a stale lock may name another process).
x_up() {
  local pid
  pid=$(tr -d " " 2>/dev/null < "/tmp/.X$1-lock") && [ -S "/tmp/.X11-unix/X$1" ] &&
    [[ "$(cat "/proc/$pid/comm" 2>/dev/null)" == X* ]]
}
n="${DISPLAY:-}"; n="${n#*:}"; n="${n%%.*}"
if [ -z "$n" ] || ! x_up "$n"; then
  export DISPLAY=:99
  if ! x_up 99; then
    rm -f /tmp/.X99-lock /tmp/.X11-unix/X99
    Xvfb "$DISPLAY" -screen 0 1280x1024x24 >/dev/null 2>&1 &
    for _ in $(seq 50); do x_up 99 && break; sleep 0.2; done
    x_up 99 || echo "env.sh: Xvfb did not start on :99" >&2
  fi
fi
