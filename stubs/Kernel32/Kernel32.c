/* Stand-in for the Windows kernel32 library: the loader calls (LoadLibraryExW, GetProcAddress, FreeLibrary) load the
   named file with dlopen and find its exports with dlsym, so a missing or Windows-only library fails as a missing one
   does on Windows; AttachConsole answers as Windows does when the process has no parent console. The last error goes
   out through errno, which Mono reads for SetLastError = true. */
#include <dlfcn.h>
#include <errno.h>
#include "../Native/Text.h"

#define ERROR_INVALID_HANDLE 6
#define ERROR_MOD_NOT_FOUND 126
#define ERROR_PROC_NOT_FOUND 127

void *LoadLibraryExW(const wchar16 *fileName, void *file, uint32_t flags)
{
  (void)file; (void)flags;
  char *name = to_utf8(fileName);
  void *module = dlopen(name, RTLD_NOW);
  free(name);
  if (!module) errno = ERROR_MOD_NOT_FOUND;
  return module;
}

void *GetProcAddress(void *module, const char *procName)
{
  void *proc = dlsym(module, procName);
  if (!proc) errno = ERROR_PROC_NOT_FOUND;
  return proc;
}

int32_t FreeLibrary(void *module)
{
  if (dlclose(module) == 0) return 1;
  errno = ERROR_INVALID_HANDLE;
  return 0;
}

int32_t AttachConsole(uint32_t processId)
{
  (void)processId;
  errno = ERROR_INVALID_HANDLE;
  return 0;
}
