/* Stand-in for the native WireFileHandler library, which lists and rewrites the files a wire file links to.
   Wire file format defined by this stand-in: UTF-8 text; each line "<id>\t<path>" names one referenced
   file, every other line is content that a rewrite keeps unchanged.
   Strings cross as BSTRs laid out as Mono does on Linux: UTF-16 text, its byte length in the 4 bytes
   before it, allocated with malloc. A file that cannot be read or written gives a null string. */
#include "../Native/Text.h"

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
