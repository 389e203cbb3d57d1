# Shared by the AI tool stand-ins in this folder: reads the tools' own options
# (-i input, -o output, -s scale; others such as -n are skipped).
scale=1
while [ $# -gt 0 ]; do
  case "$1" in
    -i) in=$2; shift 2 ;;
    -o) out=$2; shift 2 ;;
    -s) scale=$2; shift 2 ;;
    *) shift ;;
  esac
done
