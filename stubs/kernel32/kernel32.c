/*
 * Stand-in for the three kernel32.dll memory functions that MP3Play calls (the game sends
 * kernel32.dll here through a dllmap in its config), on the C library's heap.
 */
#include <stdlib.h>
#include <string.h>

#define LMEM_ZEROINIT 0x0040

void *LocalAlloc(unsigned int flags, unsigned int bytes)
{
    return (flags & LMEM_ZEROINIT) ? calloc(1, bytes) : malloc(bytes);
}

void *LocalFree(void *mem)
{
    free(mem);
    return NULL;
}

void *LocalReAlloc(void *mem, unsigned int bytes, unsigned int flags)
{
    return realloc(mem, bytes);
}
