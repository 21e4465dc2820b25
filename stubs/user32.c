/* Stand-in for Windows' user32.dll, which Mono lacks: only FlashWindow, the one call Form1 imports.
   Built by stubs/lan.sh as libuser32.so; Mono finds it through LD_LIBRARY_PATH.
   There is no taskbar to flash here, so it writes a line to stderr and reports success. */
#include <stdio.h>

int FlashWindow(void *hwnd, int invert)
{
    fprintf(stderr, "FlashWindow(%p, %d)\n", hwnd, invert);
    return 1;
}
