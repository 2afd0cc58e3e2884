# Sourced by the README's commands: what the programs and tests need from the environment on Linux.
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
export MONO_IOMAP=all
export LocalAppData="${LocalAppData:-$here/.run/LocalAppData}"
export Public="${Public:-$here/.run/Public}"
mkdir -p "$LocalAppData" "$Public/Documents"
if [ -z "${DISPLAY:-}" ]; then
  export DISPLAY=:99
  if [ ! -e /tmp/.X99-lock ]; then
    Xvfb "$DISPLAY" -screen 0 1280x1024x24 >/dev/null 2>&1 &
    sleep 1
  fi
fi
