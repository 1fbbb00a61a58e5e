/*
 * Stand-in for kernel32's profile-string calls, for Mono on Linux, which has no kernel32.
 * IniFile (src/IniFile.cs) declares WritePrivateProfileString and
 * GetPrivateProfileString with UTF-16 strings; this library reads and writes the INI file
 * itself: plain "[Section]" and "key=value" lines, no blank lines, stored as UTF-8.
 * Built by stubs/stubs.targets as libkernel32.so beside the program.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef uint16_t wchar16;

/* UTF-16 in, UTF-8 out; the caller frees the result. */
static char *to_utf8(const wchar16 *s)
{
    size_t n = 0, o = 0;
    while (s[n]) n++;
    char *out = malloc(n * 3 + 1);
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | c >> 6; out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | c >> 12; out[o++] = 0x80 | (c >> 6 & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | c >> 18; out[o++] = 0x80 | (c >> 12 & 0x3F); out[o++] = 0x80 | (c >> 6 & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
    return out;
}

/* UTF-8 in, at most size-1 UTF-16 units out, zero-terminated; returns the units written. */
static int to_utf16(const char *s, wchar16 *out, int size)
{
    const unsigned char *p = (const unsigned char *)s;
    int o = 0;
    if (size <= 0) return 0;
    while (*p) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0x3F >> more;
        while (more-- && (*p & 0xC0) == 0x80) c = c << 6 | (*p++ & 0x3F);
        if (c >= 0x10000) {
            if (o + 2 > size - 1) break;
            c -= 0x10000;
            out[o++] = 0xD800 + (c >> 10);
            out[o++] = 0xDC00 + (c & 0x3FF);
        } else {
            if (o + 1 > size - 1) break;
            out[o++] = (wchar16)c;
        }
    }
    out[o] = 0;
    return o;
}

typedef struct { char **line; int count; } Lines;

static Lines read_lines(const char *path)
{
    Lines l = { NULL, 0 };
    FILE *f = fopen(path, "rb");
    if (!f) return l;
    char buf[4096];
    while (fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = 0;
        if (!buf[0]) continue;
        l.line = realloc(l.line, sizeof(char *) * (l.count + 1));
        l.line[l.count++] = strdup(buf);
    }
    fclose(f);
    return l;
}

static void free_lines(Lines *l)
{
    for (int i = 0; i < l->count; i++) free(l->line[i]);
    free(l->line);
}

/* Copies s without its surrounding blanks into out. */
static void trim(const char *s, size_t len, char *out)
{
    while (len && (*s == ' ' || *s == '\t')) { s++; len--; }
    while (len && (s[len - 1] == ' ' || s[len - 1] == '\t')) len--;
    memcpy(out, s, len);
    out[len] = 0;
}

static int is_section(const char *line, const char *section)
{
    char name[4096];
    const char *end = strrchr(line, ']');
    if (line[0] != '[' || !end) return 0;
    trim(line + 1, end - line - 1, name);
    return strcasecmp(name, section) == 0;
}

/* The index of key's line inside the section that starts at line 'from', or -1. */
static int find_key(Lines *l, int from, const char *key)
{
    char name[4096];
    for (int i = from + 1; i < l->count && l->line[i][0] != '['; i++) {
        const char *eq = strchr(l->line[i], '=');
        if (!eq) continue;
        trim(l->line[i], eq - l->line[i], name);
        if (strcasecmp(name, key) == 0) return i;
    }
    return -1;
}

static int find_section(Lines *l, const char *section)
{
    for (int i = 0; i < l->count; i++)
        if (is_section(l->line[i], section)) return i;
    return -1;
}

int64_t WritePrivateProfileString(const wchar16 *wsection, const wchar16 *wkey, const wchar16 *wvalue, const wchar16 *wpath)
{
    char *section = to_utf8(wsection), *key = to_utf8(wkey), *value = to_utf8(wvalue), *path = to_utf8(wpath);
    Lines l = read_lines(path);
    char *entry = malloc(strlen(key) + strlen(value) + 2);
    sprintf(entry, "%s=%s", key, value);

    int at = find_section(&l, section), insert, ok = 0;
    l.line = realloc(l.line, sizeof(char *) * (l.count + 2));
    if (at < 0) {
        char *header = malloc(strlen(section) + 3);
        sprintf(header, "[%s]", section);
        l.line[l.count++] = header;
        l.line[l.count++] = entry;
    } else if ((insert = find_key(&l, at, key)) >= 0) {
        free(l.line[insert]);
        l.line[insert] = entry;
    } else {
        for (insert = at + 1; insert < l.count && l.line[insert][0] != '['; insert++) ;
        memmove(&l.line[insert + 1], &l.line[insert], sizeof(char *) * (l.count - insert));
        l.line[insert] = entry;
        l.count++;
    }

    FILE *f = fopen(path, "wb");
    if (f) {
        for (int i = 0; i < l.count; i++) fprintf(f, "%s\r\n", l.line[i]);
        ok = fclose(f) == 0;
    }
    free_lines(&l);
    free(section); free(key); free(value); free(path);
    return ok;
}

int32_t GetPrivateProfileString(const wchar16 *wsection, const wchar16 *wkey, const wchar16 *wdefault, wchar16 *ret, int32_t size, const wchar16 *wpath)
{
    char *section = to_utf8(wsection), *key = to_utf8(wkey), *path = to_utf8(wpath);
    Lines l = read_lines(path);
    int at = find_section(&l, section), line = at < 0 ? -1 : find_key(&l, at, key), n;
    if (line >= 0) {
        const char *eq = strchr(l.line[line], '=') + 1;
        char *value = malloc(strlen(eq) + 1);
        trim(eq, strlen(eq), value);
        n = to_utf16(value, ret, size);
        free(value);
    } else {
        char *def = wdefault ? to_utf8(wdefault) : strdup("");
        n = to_utf16(def, ret, size);
        free(def);
    }
    free_lines(&l);
    free(section); free(key); free(path);
    return n;
}
