stubs/libfelica.so: stubs/felica.c
	gcc -shared -fPIC -Wall -o $@ $<

test: stubs/libfelica.so
	dotnet build tests
	LD_LIBRARY_PATH=stubs xvfb-run -a mono tests/bin/Debug/net48/Tests.exe

run: stubs/libfelica.so
	dotnet build src
	LD_LIBRARY_PATH=stubs FELICA_CARD=card.txt mono src/bin/Debug/net48/TelraTia.exe

.PHONY: test run
