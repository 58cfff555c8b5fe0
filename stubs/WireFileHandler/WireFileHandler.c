/* Stand-in for the native WireFileHandler library, which lists and rewrites the files a wire file links to.
   Wire file format defined by this stand-in: UTF-8 text; each line "<id>\t<path>" names one referenced
   file, every other line is content that a rewrite keeps unchanged.
   Strings cross as BSTRs laid out as Mono does on Linux: UTF-16 text, its byte length in the 4 bytes
   before it, allocated with malloc. A file that cannot be read or written gives a null string. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t wchar16;

static char *to_utf8(const wchar16 *s)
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

/* Reads the whole file; NULL when it cannot be opened. */
static char *read_all(const char *name)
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

/* Appends "<id>,<path>," to the reply, the path being its first pathLen bytes. */
static void add_pair(char **reply, size_t *size, const char *id, const char *path, size_t pathLen)
{
  size_t at = *size;
  *size += strlen(id) + pathLen + 2;
  *reply = realloc(*reply, *size + 1);
  sprintf(*reply + at, "%s,%.*s,", id, (int)pathLen, path);
}

/* "id1,path1,id2,path2", or "No References" when the file links to nothing. */
wchar16 *get_FileRefs(const wchar16 *fileName)
{
  char *name = to_utf8(fileName), *text = read_all(name);
  free(name);
  if (!text) return NULL;
  char *reply = calloc(1, 1);
  size_t size = 0;
  for (char *line = strtok(text, "\r\n"); line; line = strtok(NULL, "\r\n")) {
    char *tab = strchr(line, '\t');
    if (!tab) continue;
    *tab = 0;
    add_pair(&reply, &size, line, tab + 1, strlen(tab + 1));
  }
  if (size) reply[size - 1] = 0;
  wchar16 *result = to_bstr(size ? reply : "No References");
  free(reply);
  free(text);
  return result;
}

/* Gives each reference whose id is in uuidsCSV the path at the same position of filePathCSV,
   rewrites the file and returns "id,path,..." of the references it changed. */
wchar16 *update_FileRefs(const wchar16 *fileName, const wchar16 *uuidsCSV, const wchar16 *filePathCSV)
{
  char *name = to_utf8(fileName), *text = read_all(name);
  FILE *f = text ? fopen(name, "wb") : NULL;
  free(name);
  if (!f) { free(text); return NULL; }
  char *uuids = to_utf8(uuidsCSV), *paths = to_utf8(filePathCSV);
  char *reply = calloc(1, 1);
  size_t size = 0;
  for (char *line = text, *next; *line; line = next) {
    next = line + strcspn(line, "\n");
    if (*next) *next++ = 0;
    char *tab = strchr(line, '\t');
    if (!tab) { fprintf(f, "%s\n", line); continue; }
    *tab = 0;
    const char *path = tab + 1;
    size_t pathLen = strlen(path);
    for (const char *id = uuids, *newPath = paths; *id; ) {
      size_t idLen = strcspn(id, ","), newLen = strcspn(newPath, ",");
      if (idLen == strlen(line) && !strncmp(id, line, idLen)) {
        path = newPath;
        pathLen = newLen;
        add_pair(&reply, &size, line, path, pathLen);
        break;
      }
      id += idLen + (id[idLen] != 0);
      newPath += newLen + (newPath[newLen] != 0);
    }
    fprintf(f, "%s\t%.*s\n", line, (int)pathLen, path);
  }
  fclose(f);
  if (size) reply[size - 1] = 0;
  wchar16 *result = to_bstr(reply);
  free(reply);
  free(uuids);
  free(paths);
  free(text);
  return result;
}
