/* Stand-in for Windows' winmm.dll, the sound device, which Mono lacks: built as libwinmm.so
   beside the exe. It plays nothing and reports each request on stderr. */
#include <stdio.h>
#include <string.h>

int PlaySound(const char *sound, void *module, unsigned int flags)
{
	fprintf(stderr, "winmm: PlaySound(\"%s\", 0x%x)\n", sound ? sound : "", flags);
	return 1;
}

int mciSendString(const char *command, char *buffer, int size, void *callback)
{
	fprintf(stderr, "winmm: mciSendString(\"%s\")\n", command ? command : "");
	if (buffer && size > 0)
		buffer[0] = '\0';
	return 0;
}
