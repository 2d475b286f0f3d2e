/* Stand-in for Windows kernel32 under Mono: only the calls that Api declares
   (RtlZeroMemory, RtlFillMemory, LocalSize). Marshal.AllocHGlobal is malloc
   under Mono, so LocalSize gives malloc's usable size of the block. */
#include <malloc.h>
#include <string.h>

void RtlZeroMemory(void *address, int length)
{
    memset(address, 0, length);
}

void RtlFillMemory(void *address, int length, unsigned char fill)
{
    memset(address, fill, length);
}

int LocalSize(void *address)
{
    return (int)malloc_usable_size(address);
}
