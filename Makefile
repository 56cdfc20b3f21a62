DIR = src/Memorix
export LD_LIBRARY_PATH := $(CURDIR)/stubs

stubs: stubs/libmpaci.so stubs/libuser32.so

stubs/lib%.so: stubs/%.c
	gcc -shared -fPIC -o $@ $< -lX11 -lpthread

test: stubs
	dotnet build $(DIR)/Memorix.Example
	xvfb-run -a dotnet test $(DIR)/Memorix.Tests

example: stubs
	dotnet build $(DIR)/Memorix.Example
	mono $(DIR)/Memorix.Example/bin/Debug/net48/Memorix.Example.exe

.PHONY: stubs test example
