/* Stand-in of Windows' user32.dll for the app's desktop start path (HomeManager): the player's own
   window is the only window; showing, maximising or minimising it is logged. Built by gcc as
   user32.dll.so, the name .NET looks for beside the program on Linux. */
#include <stdio.h>
#include <stdint.h>

static void *const player_window = (void *)(intptr_t)1;

void *GetActiveWindow(void) { return player_window; }

void *FindWindow(const char *className, const char *windowName)
{
    (void)className;
    (void)windowName;
    return player_window;
}

int ShowWindow(void *hWnd, int nCmdShow)
{
    static const char *names[] = {"hide", "normal", "minimized", "maximized"};
    printf("[user32] ShowWindow %s\n", nCmdShow >= 0 && nCmdShow < 4 ? names[nCmdShow] : "other");
    fflush(stdout);
    return hWnd == player_window;
}
