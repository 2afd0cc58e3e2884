# Sourced by the README's commands: what the programs and tests need from the environment on Linux.
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
export MONO_IOMAP=all
export LocalAppData="${LocalAppData:-$here/.run/LocalAppData}"
export Public="${Public:-$here/.run/Public}"
mkdir -p "$LocalAppData" "$Public/Documents"
if [ -z "${DISPLAY:-}" ]; then
  export DISPLAY=:99
  if ! kill -0 "$(tr -d " " < /tmp/.X99-lock 2>/dev/null)" 2>/dev/null; then
    rm -f /tmp/.X99-lock /tmp/.X11-unix/X99
    Xvfb "$DISPLAY" -screen 0 1280x1024x24 >/dev/null 2>&1 &
    sleep 1
  fi
fi
