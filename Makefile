DIR = src/Memorix
export LD_LIBRARY_PATH := $(CURDIR)/stubs

build: stubs/libmpaci.so stubs/libuser32.so
	dotnet build $(DIR)/Memorix.Example

stubs/lib%.so: stubs/%.c
	gcc -shared -fPIC -o $@ $< -lX11 -lpthread

test: build
	xvfb-run -a dotnet test $(DIR)/Memorix.Tests

example: build
	mono $(DIR)/Memorix.Example/bin/Debug/net48/Memorix.Example.exe

.PHONY: build test example
