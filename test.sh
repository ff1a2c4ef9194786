#!/usr/bin/env bash
# 构建站点与测试项目，在 Mono 下运行全部 xunit 测试；有测试失败时以非零退出
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
dotnet build "$root/src/Lanravia.Shop.csproj" -nologo -v q
(cd "$root/src" && npm ci --no-audit --no-fund --silent)
dotnet build "$root/tests/Lanravia.Shop.Tests/Lanravia.Shop.Tests.csproj" -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
mono "$runner" "$root/tests/Lanravia.Shop.Tests/bin/Debug/net48/Lanravia.Shop.Tests.dll" -noshadow -parallel none "$@"
