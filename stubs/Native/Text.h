/* Shared by the native stand-ins (gcc): text crossing between UTF-16 strings and UTF-8, BSTRs laid out as Mono does
   on Linux (UTF-16 text, its byte length in the 4 bytes before it, allocated with malloc), and whole-file reads. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t wchar16;

static inline char *to_utf8(const wchar16 *s)
{
  size_t n = 0;
  while (s[n]) n++;
  char *out = malloc(n * 3 + 1), *o = out;
  for (size_t i = 0; i < n; i++) {
    uint32_t c = s[i];
    if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
    if (c < 0x80) *o++ = c;
    else if (c < 0x800) { *o++ = 0xC0 | c >> 6; *o++ = 0x80 | (c & 0x3F); }
    else if (c < 0x10000) { *o++ = 0xE0 | c >> 12; *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
    else { *o++ = 0xF0 | c >> 18; *o++ = 0x80 | (c >> 12 & 0x3F); *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
  }
  *o = 0;
  return out;
}

static inline wchar16 *to_bstr(const char *s)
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

/* Reads the whole file; NULL when it cannot be opened. */
static inline char *read_all(const char *name)
{
  FILE *f = fopen(name, "rb");
  if (!f) return NULL;
  fseek(f, 0, SEEK_END);
  long len = ftell(f);
  fseek(f, 0, SEEK_SET);
  char *text = malloc(len + 1);
  text[fread(text, 1, len, f)] = 0;
  fclose(f);
  return text;
}
