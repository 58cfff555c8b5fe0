/* Stand-in for the native DBXEngineInit library, which tells where the shared components (the ObjectDBX
   engine) are installed. Here the engine's stand-in sits beside this library, so that folder is the answer.
   The path goes out as a BSTR laid out as Mono does on Linux: UTF-16 text, its byte length in the 4 bytes
   before it, allocated with malloc. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include "../Native/Text.h"

wchar16 *GetSharedComponentsPath(void)
{
  Dl_info info;
  if (!dladdr((void *)GetSharedComponentsPath, &info) || !info.dli_fname) return NULL;
  char *folder = strdup(info.dli_fname), *slash = strrchr(folder, '/');
  if (slash) *slash = 0;
  wchar16 *path = to_bstr(slash ? folder : ".");
  free(folder);
  return path;
}
