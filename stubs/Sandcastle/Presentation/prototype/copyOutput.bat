#!/bin/sh
# Stand-in for Sandcastle's copyOutput.bat: a /bin/sh script, as this machine has no cmd.exe.
# Run in the assembly's folder, it makes the folders the later steps write into.
mkdir -p Output/html Intellisense
