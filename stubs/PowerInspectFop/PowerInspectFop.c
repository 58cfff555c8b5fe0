/* Stand-in for the native libpowerinspectfop library, which lists and rewrites the files an inspection
   project file links to.
   Project file format defined by this stand-in: UTF-8 text; each line "<id>\t<path>" names one
   referenced file, every other line is content that a rewrite keeps unchanged.
   Strings come in as UTF-16 (CharSet.Unicode); reference data goes out as BSTRs laid out as Mono
   does on Linux: UTF-16 text, its byte length in the 4 bytes before it, allocated with malloc. */
#include "../Native/Text.h"

/* The file's lines; path[i] is NULL unless line i is a reference, whose id is then line[i]. */
struct document
{
  char *text;
  size_t count;
  char **line;
  char **path;
};

struct updater
{
  char *file;
  struct document doc;
  char **newPath;
};

/* Reads and splits the file; nonzero when it cannot be read. */
static int load(struct document *doc, const wchar16 *file)
{
  char *name = to_utf8(file);
  doc->text = read_all(name);
  free(name);
  if (!doc->text) return 1;
  for (char *line = doc->text, *next; *line; line = next) {
    next = line + strcspn(line, "\n");
    if (*next) *next++ = 0;
    doc->line = realloc(doc->line, (doc->count + 1) * sizeof(char *));
    doc->path = realloc(doc->path, (doc->count + 1) * sizeof(char *));
    char *tab = strchr(line, '\t');
    if (tab) *tab = 0;
    doc->line[doc->count] = line;
    doc->path[doc->count++] = tab ? tab + 1 : NULL;
  }
  return 0;
}

static void unload(struct document *doc)
{
  free(doc->text);
  free(doc->line);
  free(doc->path);
}

void *pif_create_reader(void)
{
  return calloc(1, sizeof(struct document));
}

void pif_destroy_reader(struct document *reader)
{
  unload(reader);
  free(reader);
}

int pif_read(struct document *reader, const wchar16 *pwi_file)
{
  return load(reader, pwi_file);
}

uint64_t pif_num_references(struct document *reader)
{
  uint64_t n = 0;
  for (size_t i = 0; i < reader->count; i++) n += reader->path[i] != NULL;
  return n;
}

void pif_get_reference_data(struct document *reader, uint64_t i, wchar16 **id, wchar16 **path)
{
  for (size_t k = 0; k < reader->count; k++) {
    if (reader->path[k] && i-- == 0) {
      *id = to_bstr(reader->line[k]);
      *path = to_bstr(reader->path[k]);
      return;
    }
  }
}

void *pif_create_updater(const wchar16 *pwi_file)
{
  struct updater *updater = calloc(1, sizeof(struct updater));
  updater->file = to_utf8(pwi_file);
  load(&updater->doc, pwi_file);
  updater->newPath = calloc(updater->doc.count + 1, sizeof(char *));
  return updater;
}

void pif_destroy_updater(struct updater *updater)
{
  for (size_t k = 0; k < updater->doc.count; k++) free(updater->newPath[k]);
  free(updater->newPath);
  free(updater->file);
  unload(&updater->doc);
  free(updater);
}

/* Nonzero (true) when the file holds a reference with this id. */
int pif_add_reference_data(struct updater *updater, const wchar16 *id, const wchar16 *path)
{
  char *key = to_utf8(id);
  size_t k = 0;
  while (k < updater->doc.count && !(updater->doc.path[k] && !strcmp(updater->doc.line[k], key))) k++;
  free(key);
  if (k == updater->doc.count) return 0;
  free(updater->newPath[k]);
  updater->newPath[k] = to_utf8(path);
  return 1;
}

/* Writes the file with the added paths; nonzero when it could not be read or written. */
int pif_update(struct updater *updater)
{
  FILE *f = updater->doc.text ? fopen(updater->file, "wb") : NULL;
  if (!f) return 1;
  for (size_t k = 0; k < updater->doc.count; k++) {
    if (updater->doc.path[k])
      fprintf(f, "%s\t%s\n", updater->doc.line[k], updater->newPath[k] ? updater->newPath[k] : updater->doc.path[k]);
    else
      fprintf(f, "%s\n", updater->doc.line[k]);
  }
  return fclose(f) != 0;
}
