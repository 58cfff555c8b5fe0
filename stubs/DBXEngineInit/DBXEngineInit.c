/* Stand-in for the native DBXEngineInit library, which tells where the shared components (the ObjectDBX
   engine) are installed. Here the engine's stand-in sits beside this library, so that folder is the answer.
   The path goes out as a BSTR laid out as Mono does on Linux: UTF-16 text, its byte length in the 4 bytes
   before it, allocated with malloc. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t wchar16;

static wchar16 *to_bstr(const char *s)
{
  char *mem = malloc(4 + (strlen(s) + 1) * 2);
  wchar16 *out = (wchar16 *)(mem + 4), *o = out;
  const unsigned char *p = (const unsigned char *)s;
  while (*p) {
    uint32_t c = *p++;
    if (c >= 0xF0) { c = (c & 7) << 18 | (p[0] & 0x3F) << 12 | (p[1] & 0x3F) << 6 | (p[2] & 0x3F); p += 3; }
    else if (c >= 0xE0) { c = (c & 0xF) << 12 | (p[0] & 0x3F) << 6 | (p[1] & 0x3F); p += 2; }
    else if (c >= 0xC0) { c = (c & 0x1F) << 6 | (p[0] & 0x3F); p += 1; }
    if (c >= 0x10000) { c -= 0x10000; *o++ = 0xD800 + (c >> 10); *o++ = 0xDC00 + (c & 0x3FF); }
    else *o++ = c;
  }
  *o = 0;
  *(uint32_t *)mem = (uint32_t)((o - out) * 2);
  return out;
}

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
