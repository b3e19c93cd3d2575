/* Stand-in for the two functions of the Windows User32.dll that VerifyTLB's Program.Main
   calls; built into libUser32.so beside VerifyTLB.exe. There is no Windows desktop here, so
   no window is ever found and nothing is shown or hidden. */
#include <stddef.h>

void *FindWindow(const char *strClassName, const char *strWindowName)
{
    return NULL;
}

int ShowWindow(void *hWnd, int nCmdShow)
{
    return 0;
}
