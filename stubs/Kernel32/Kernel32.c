/* Stand-in for the Windows kernel32 library: the loader calls (LoadLibraryExW, GetProcAddress, FreeLibrary) answer
   as Windows does when the asked-for library is not there, and AttachConsole as it does when the process has no
   parent console. The last error goes out through errno, which Mono reads for SetLastError = true. */
#include <errno.h>
#include <stddef.h>
#include <stdint.h>

#define ERROR_INVALID_HANDLE 6
#define ERROR_MOD_NOT_FOUND 126

/* No library can be loaded here, so no module handle is ever valid. */
void *LoadLibraryExW(const uint16_t *fileName, void *file, uint32_t flags)
{
  (void)fileName; (void)file; (void)flags;
  errno = ERROR_MOD_NOT_FOUND;
  return NULL;
}

void *GetProcAddress(void *module, const char *procName)
{
  (void)module; (void)procName;
  errno = ERROR_MOD_NOT_FOUND;
  return NULL;
}

int32_t FreeLibrary(void *module)
{
  (void)module;
  errno = ERROR_INVALID_HANDLE;
  return 0;
}

int32_t AttachConsole(uint32_t processId)
{
  (void)processId;
  errno = ERROR_INVALID_HANDLE;
  return 0;
}
