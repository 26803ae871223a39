# Device scanner: build, test and run under Mono (see README.md).
CONFIG      ?= Debug
APP         := bin/$(CONFIG)/net48/BRINELIX.Tools.Scanner.exe
TESTS_DLL   := tests/Scanner.Tests/bin/$(CONFIG)/net48/Scanner.Tests.dll
XUNIT       := $(HOME)/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
APT_PKGS    := mono-devel xvfb xauth gcc
RESULTS     := tests/Scanner.Tests/bin/results.xml
export MONO_IOMAP := all
# The tests keep their settings file away from the user's own.
TEST_ENV    := XDG_CONFIG_HOME=$(CURDIR)/tests/Scanner.Tests/bin/config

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

# The Windows stand-in's native part (see stubs/README.md), rebuilt only when its source changes.
STUB_LIB    := stubs/native/libwin32stub.so

$(STUB_LIB): stubs/native/win32stub.c
	gcc -shared -fPIC -O2 -Wall -o $@ $<

build: deps $(STUB_LIB)
	dotnet build BRINELIX.Tools.Scanner.csproj -c $(CONFIG) -nologo -v:q
	dotnet build tests/Scanner.Tests/Scanner.Tests.csproj -c $(CONFIG) -nologo -v:q

test: build
	@rm -f $(RESULTS)
	-$(TEST_ENV) xvfb-run -a mono $(XUNIT) $(TESTS_DLL) -parallel none -noshadow -xml $(RESULTS)
	@test -f $(RESULTS) || { echo "0 passed, 1 failed"; exit 1; }
	@p=$$(grep -o 'passed="[0-9]*"' $(RESULTS) | head -1 | tr -dc 0-9); \
	f=$$(grep -o 'failed="[0-9]*"' $(RESULTS) | head -1 | tr -dc 0-9); \
	echo "$$p passed, $$f failed"; test "$$f" = 0 -a "$$p" -gt 0

run: build
	@export SCANNER_DEVICES="$${SCANNER_DEVICES:-$(CURDIR)/stubs/devices.xml}"; \
	if [ -n "$$DISPLAY" ]; then mono $(APP); else xvfb-run -a mono $(APP); fi

clean:
	rm -rf bin obj tests/Scanner.Tests/bin tests/Scanner.Tests/obj $(STUB_LIB)
