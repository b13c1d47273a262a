/*
 * Stand-in for winmm.dll's PlaySound: these machines have no sound device. Built with the
 * program as libwinmm.so beside emoti.exe, where Mono loads it in place of winmm.dll. It
 * reports on stderr what it was handed (the RIFF size and the flags) and returns.
 */
#include <stdio.h>
#include <stdint.h>
#include <string.h>

int PlaySound(const unsigned char *sound, int module, int flags)
{
    uint32_t riffSize = 0;

    if (sound != NULL)
    {
        memcpy(&riffSize, sound + 4, sizeof riffSize);
    }
    fprintf(stderr, "PlaySound: RIFF size %u, flags 0x%x\n", (unsigned)riffSize, flags);
    return 1;
}
