/*
 * Stand-in for the Windows DLLs AjrCtl32.dll and kernel32.dll (RtlMoveMemory) on Linux, built
 * with gcc into libAjrCtl32.so. AjrCsExt.dll.config maps each entry point to a function here.
 * A serial port handle (hScm) and a text window handle (hwnd) are open file descriptors: the
 * port and the window are not rebuilt, the bytes are written to the descriptor.
 */
#include <stdlib.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

typedef unsigned char BYTE;
typedef unsigned int UINT;

void RtlMoveMemory(void *pDest, const void *pSrc, int len) { memmove(pDest, pSrc, (size_t)len); }

