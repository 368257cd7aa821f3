#!/bin/bash
# Runs the built program as a user does, under Xvfb, with the FME Workbench stand-in in stubs/fme.
cd "$(dirname "$0")/.."
exe=src/FME_Version_Selector/bin/Debug/net48/FME_Version_Selector.exe
fme="$PWD/stubs/fme/fme.exe"
t=$(mktemp -d "/tmp/fme test.XXXXXX") pass=0 fail=0
fmw() { printf '%s\n' "${@:2}" > "$t/$1"; }

# try NAME EXPECT ACTION [ARG]: start the program, answer its box or dialog, then check that it
# ended and that its whole standard output matches the pattern EXPECT (after a box: nothing started).
try() {
  mono "$exe" "${@:4}" > "$t/out" 2> "$t/err" & pid=$!
  case $3 in
    box) timeout 30 xdotool search --sync --onlyvisible --name '^OK$' > /dev/null && xdotool key Return ;;
    dialog) timeout 30 xdotool search --sync --onlyvisible --name "Choose FME workspace to open" > /dev/null &&
      sleep 1 && xdotool type "$t/w.fmw" && xdotool key Return ;;
  esac && timeout 20 tail --pid=$pid -f /dev/null && [[ $(< "$t/out") == $2 ]] && pass=$((pass+1)) && return
  fail=$((fail+1)); kill $pid 2> /dev/null; echo "FAIL: $1"; cat "$t/out" "$t/err"
}

fmw w.fmw '#! <WORKSPACE' "#    \"$fme\" w.fmw"
try 'workspace given as argument' "*FME Workbench opens: $t/w.fmw" none "$t/w.fmw"
try 'workspace chosen in the Open dialog' "*FME Workbench opens: $t/w.fmw" dialog

fmw u.fmw '# fme.exe unquoted' "# \"$fme\""
try 'unquoted fme.exe is passed over' "*FME Workbench opens: $t/u.fmw" none "$t/u.fmw"
fmw late.fmw $(seq 25) "\"$fme\""
try 'FME path after line 25 is not found' '' box "$t/late.fmw"
fmw gone.fmw "\"$t/fme.exe\""
try 'missing Workbench' "FME Workbench not found: $t/fmeworkbench.exe" box "$t/gone.fmw"
try 'missing workspace' '' box "$t/none.fmw"

rm -rf "$t"
echo "$pass passed, $fail failed"
[ $fail = 0 ]
