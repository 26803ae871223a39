# Device scanner: build, test and run under Mono (see README.md).
CONFIG      ?= Debug
APP         := bin/$(CONFIG)/net48/BRINELIX.Tools.Scanner.exe
TESTS_DLL   := tests/Scanner.Tests/bin/$(CONFIG)/net48/Scanner.Tests.dll
XUNIT       := $(HOME)/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
APT_PKGS    := mono-devel xvfb xauth gcc
RESULTS     := tests/Scanner.Tests/bin/results.xml
export MONO_IOMAP := all

.PHONY: all deps build test run clean

all: build

# Installs Mono, Xvfb and the C compiler from Debian's packages when they are missing.
deps:
	@missing=""; \
	command -v mono >/dev/null 2>&1 || missing="$$missing mono-devel"; \
	command -v xvfb-run >/dev/null 2>&1 || missing="$$missing xvfb"; \
	command -v xauth >/dev/null 2>&1 || missing="$$missing xauth"; \
	command -v gcc >/dev/null 2>&1 || missing="$$missing gcc"; \
	if [ -n "$$missing" ]; then \
	  echo "installing:$$missing"; \
	  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $$missing >/dev/null; \
	fi

build: deps
	dotnet build BRINELIX.Tools.Scanner.csproj -c $(CONFIG) -nologo -v:q
	dotnet build tests/Scanner.Tests/Scanner.Tests.csproj -c $(CONFIG) -nologo -v:q

test: build
	@rm -f $(RESULTS)
	-xvfb-run -a mono $(XUNIT) $(TESTS_DLL) -parallel none -noshadow -xml $(RESULTS)
	@test -f $(RESULTS) || { echo "0 passed, 1 failed"; exit 1; }
	@p=$$(grep -o 'passed="[0-9]*"' $(RESULTS) | head -1 | tr -dc 0-9); \
	f=$$(grep -o 'failed="[0-9]*"' $(RESULTS) | head -1 | tr -dc 0-9); \
	echo "$$p passed, $$f failed"; test "$$f" = 0 -a "$$p" -gt 0

run: build
	@if [ -n "$$DISPLAY" ]; then mono $(APP); else xvfb-run -a mono $(APP); fi

clean:
	rm -rf bin obj tests/Scanner.Tests/bin tests/Scanner.Tests/obj
