#!/usr/bin/env bash
# Builds every project of the solution and runs every NUnit test under Mono (forms under Xvfb).
set -eo pipefail
cd "$(dirname "$0")"
dotnet build GarriVan.slnx -nologo -v q
# A copy of the runner in bin/: GarriVan's CompilerHelper looks for compilers/ beside the running
# program, here the runner's agent.
[ -d bin/nunit ] || cp -r ~/.nuget/packages/nunit.consolerunner/3.16.3/tools bin/nunit
ln -sfn ../../../compilers bin/nunit/agents/net462/compilers
runner=bin/nunit/nunit3-console.exe
export MONO_EVENTLOG_TYPE="local:$PWD/bin/eventlog"
status=0
# Mono's SerialPort opens a pty (the serial tests' cable) only with bin/libptymodem.so preloaded.
# One test assembly at a time: their tests share the display's mouse, keys and input focus.
xvfb-run -a -s "-screen 0 1280x1024x24" env LD_PRELOAD="$PWD/bin/libptymodem.so" mono "$runner" bin/*.Tests.dll --where "cat != Manual" --agents=1 \
    --result=bin/TestResult.xml --noheader --labels=Off > bin/test-output.txt 2>&1 || status=$?
cat bin/test-output.txt
python3 - <<'PY'
import xml.etree.ElementTree as ET
r = ET.parse('bin/TestResult.xml').getroot()
print(f"{r.get('passed')} passed, {r.get('failed')} failed, {r.get('skipped')} skipped")
PY
exit $status
