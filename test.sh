#!/usr/bin/env bash
# Builds every project of the solution and runs every NUnit test under Mono (forms under Xvfb).
set -eo pipefail
cd "$(dirname "$0")"
dotnet build GarriVan.slnx -nologo -v q
runner=$(ls -d ~/.nuget/packages/nunit.consolerunner/3.16.3/tools/nunit3-console.exe)
export MONO_EVENTLOG_TYPE="local:$PWD/bin/eventlog"
status=0
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" bin/*.Tests.dll --where "cat != Manual" \
    --result=bin/TestResult.xml --noheader --labels=Off > bin/test-output.txt 2>&1 || status=$?
cat bin/test-output.txt
python3 - <<'PY'
import xml.etree.ElementTree as ET
r = ET.parse('bin/TestResult.xml').getroot()
print(f"{r.get('passed')} passed, {r.get('failed')} failed, {r.get('skipped')} skipped")
PY
exit $status
