/* Stand-in for the Windows user32 library, with only AllowSetForegroundWindow, which the add-in host (116) calls before
   each call into an add-in, and GetDesktopWindow, which the tray (093) calls to parent a message to the desktop.
   Windows grants AllowSetForegroundWindow when the calling process may set the foreground window itself, which among
   others is the case when there is no foreground window; here no Windows desktop has one, so the call succeeds (TRUE)
   for any process id, as for a tray that is in the foreground. With no Windows desktop there is no desktop window
   either: GetDesktopWindow answers NULL (no window), so a message parented to it is shown unowned. */
#include <stddef.h>
#include <stdint.h>

int32_t AllowSetForegroundWindow(uint32_t processId)
{
  (void)processId;
  return 1;
}

void *GetDesktopWindow(void)
{
  return NULL;
}
