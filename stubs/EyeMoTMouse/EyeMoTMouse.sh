#!/bin/sh
# Stand-in for the EyeMoTMouse helper program that exe_awake starts: says "StartUp", then answers
# "mouse_on" with "0" and "mouse_off" with "1" (exe_awake's MOUSE_ON and MOUSE_OFF), and ends on "exit".
# It takes a moment to start, as a program does: exe_awake writes its first line from the game's thread meanwhile.
sleep 0.1
echo "StartUp"
while IFS= read -r line; do
    case "$line" in
        mouse_on*) echo "0" ;;
        mouse_off*) echo "1" ;;
        exit*) exit 0 ;;
    esac
done
