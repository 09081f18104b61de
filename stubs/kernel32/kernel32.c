/*
 * Stand-in for the part of the Windows kernel32 API that SAC calls, for Linux under Mono:
 * the INI profile calls (GetPrivateProfileString / WritePrivateProfileString, UTF-16 strings as
 * CharSet.Unicode marshals them) and the loader (LoadLibrary / GetProcAddress / FreeLibrary on
 * top of dlopen). Mono finds it as "kernel32" through LD_LIBRARY_PATH (libkernel32.so).
 * INI files are read and written as UTF-8; '\' in paths is taken as '/'.
 */
#include <ctype.h>
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef uint16_t wchar16;

static char *to_utf8(const wchar16 *s)
{
    size_t n = 0, o = 0;
    if (s == NULL) return NULL;
    while (s[n]) n++;
    char *r = malloc(n * 3 + 1);
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) r[o++] = c;
        else if (c < 0x800) { r[o++] = 0xC0 | c >> 6; r[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { r[o++] = 0xE0 | c >> 12; r[o++] = 0x80 | ((c >> 6) & 0x3F); r[o++] = 0x80 | (c & 0x3F); }
        else { r = realloc(r, n * 3 + o + 5); r[o++] = 0xF0 | c >> 18; r[o++] = 0x80 | ((c >> 12) & 0x3F); r[o++] = 0x80 | ((c >> 6) & 0x3F); r[o++] = 0x80 | (c & 0x3F); }
    }
    r[o] = 0;
    return r;
}

/* Copies UTF-8 text into a UTF-16 buffer of size units (terminator included); returns units written. */
static int from_utf8(const char *s, wchar16 *out, int size)
{
    int o = 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p && o < size - 1) {
        uint32_t c = *p++;
        if (c >= 0xF0) { c = (c & 0x07) << 18; c |= (*p++ & 0x3F) << 12; c |= (*p++ & 0x3F) << 6; c |= *p++ & 0x3F; }
        else if (c >= 0xE0) { c = (c & 0x0F) << 12; c |= (*p++ & 0x3F) << 6; c |= *p++ & 0x3F; }
        else if (c >= 0xC0) { c = (c & 0x1F) << 6; c |= *p++ & 0x3F; }
        if (c >= 0x10000) {
            if (o + 2 >= size) break;
            c -= 0x10000; out[o++] = 0xD800 + (c >> 10); out[o++] = 0xDC00 + (c & 0x3FF);
        } else out[o++] = c;
    }
    if (size > 0) out[o] = 0;
    return o;
}

static char *unix_path(const char *p)
{
    char *r = strdup(p);
    for (char *q = r; *q; q++) if (*q == '\\') *q = '/';
    return r;
}

static char *trim(char *s)
{
    while (isspace((unsigned char)*s)) s++;
    char *e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* The file's lines, each without its line end. */
static char **read_lines(const char *path, int *count)
{
    char **lines = NULL, buf[4096];
    *count = 0;
    FILE *f = fopen(path, "r");
    if (f == NULL) return NULL;
    while (fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = 0;
        char *l = buf;
        if (*count == 0 && strncmp(l, "\xEF\xBB\xBF", 3) == 0) l += 3;
        lines = realloc(lines, sizeof(char *) * (*count + 1));
        lines[(*count)++] = strdup(l);
    }
    fclose(f);
    return lines;
}

/* Section name of a "[name]" line, or NULL. */
static char *section_of(const char *line, char *buf)
{
    strcpy(buf, line);
    char *t = trim(buf);
    if (*t != '[') return NULL;
    char *e = strchr(t, ']');
    if (e == NULL) return NULL;
    *e = 0;
    return trim(t + 1);
}

/* Key of a "key=value" line (value through *value), or NULL. */
static char *key_of(const char *line, char *buf, char **value)
{
    strcpy(buf, line);
    char *eq = strchr(buf, '=');
    if (eq == NULL || *trim(buf) == ';') return NULL;
    *eq = 0;
    *value = trim(eq + 1);
    return trim(buf);
}

int GetPrivateProfileString(const wchar16 *section, const wchar16 *key, const wchar16 *def,
                            wchar16 *ret, int size, const wchar16 *file)
{
    char *s = to_utf8(section), *k = to_utf8(key), *d = to_utf8(def), *f = to_utf8(file);
    char *path = f ? unix_path(f) : NULL, *found = NULL, buf[4096], *value;
    int count = 0, in = 0;
    char **lines = path ? read_lines(path, &count) : NULL;
    for (int i = 0; i < count && s && k && !found; i++) {
        char *name = section_of(lines[i], buf);
        if (name) { in = strcasecmp(name, s) == 0; continue; }
        char *kk = in ? key_of(lines[i], buf, &value) : NULL;
        if (kk && strcasecmp(kk, k) == 0) {
            size_t n = strlen(value);
            if (n >= 2 && (value[0] == '"' || value[0] == '\'') && value[n - 1] == value[0]) { value[n - 1] = 0; value++; }
            found = strdup(value);
        }
    }
    int n = from_utf8(found ? found : (d ? d : ""), ret, size);
    for (int i = 0; i < count; i++) free(lines[i]);
    free(lines); free(found); free(s); free(k); free(d); free(f); free(path);
    return n;
}

long WritePrivateProfileString(const wchar16 *section, const wchar16 *key, const wchar16 *val,
                               const wchar16 *file)
{
    char *s = to_utf8(section), *k = to_utf8(key), *v = to_utf8(val), *f = to_utf8(file);
    if (s == NULL || f == NULL) return 0;
    char *path = unix_path(f), buf[4096], *value;
    int count = 0, in = 0, done = 0, last = -1;
    char **lines = read_lines(path, &count);
    FILE *out = fopen(path, "w");
    if (out == NULL) return 0;
    for (int i = 0; i < count; i++) {
        char *name = section_of(lines[i], buf);
        if (name) {
            if (in && !done && k && v) { fprintf(out, "%s=%s\n", k, v); done = 1; }
            in = strcasecmp(name, s) == 0;
            if (in) last = i;
            if (in && k == NULL) continue;
        } else if (in) {
            if (k == NULL) continue;
            char *kk = key_of(lines[i], buf, &value);
            if (kk && strcasecmp(kk, k) == 0) {
                if (v && !done) fprintf(out, "%s=%s\n", k, v);
                done = 1;
                continue;
            }
        }
        fprintf(out, "%s\n", lines[i]);
    }
    if (!done && k && v) {
        if (!in || last < 0) fprintf(out, "[%s]\n", s);
        fprintf(out, "%s=%s\n", k, v);
    }
    fclose(out);
    for (int i = 0; i < count; i++) free(lines[i]);
    free(lines); free(s); free(k); free(v); free(f); free(path);
    return 1;
}

void *LoadLibrary(const char *file)
{
    char *path = unix_path(file);
    void *h = dlopen(path, RTLD_NOW | RTLD_LOCAL);
    free(path);
    return h;
}

void *GetProcAddress(void *module, const char *name)
{
    return module ? dlsym(module, name) : NULL;
}

int FreeLibrary(void *module)
{
    return module ? dlclose(module) == 0 : 0;
}
