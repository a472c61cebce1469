/*
 * Stand-in for the kernel32.dll calls of this program (Windows' INI file and disk space functions),
 * written from the callers in src/AlarmBoxLinkageNotify/IniFile.cs and src/CameraLinkageNotify/DiskInfo.cs.
 * Mono maps the DllImport names "kernel32" and "kernel32.dll" to libkernel32.so beside NetView.exe.
 *   GetPrivateProfileString / WritePrivateProfileString read and write real INI files:
 *     [section] lines and key=value lines, names compared without case, ';' comment lines kept.
 *   GetDiskFreeSpaceEx asks statvfs for the file system that holds the path.
 * Build: gcc -shared -fPIC -O2 -o libkernel32.so kernel32.c
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/statvfs.h>

typedef struct {
    char **lines;
    int count;
} ini_t;

static void ini_free(ini_t *ini)
{
    for (int i = 0; i < ini->count; i++)
        free(ini->lines[i]);
    free(ini->lines);
    ini->lines = NULL;
    ini->count = 0;
}

static void ini_add(ini_t *ini, int at, const char *text)
{
    ini->lines = realloc(ini->lines, sizeof(char *) * (ini->count + 1));
    memmove(ini->lines + at + 1, ini->lines + at, sizeof(char *) * (ini->count - at));
    ini->lines[at] = strdup(text);
    ini->count++;
}

static void ini_remove(ini_t *ini, int at)
{
    free(ini->lines[at]);
    memmove(ini->lines + at, ini->lines + at + 1, sizeof(char *) * (ini->count - at - 1));
    ini->count--;
}

/* Reads the file into lines without their line ends; a missing file gives no lines. */
static void ini_load(ini_t *ini, const char *file)
{
    ini->lines = NULL;
    ini->count = 0;
    FILE *f = fopen(file, "rb");
    if (!f)
        return;
    char *line = NULL;
    size_t cap = 0;
    ssize_t n;
    while ((n = getline(&line, &cap, f)) >= 0) {
        while (n > 0 && (line[n - 1] == '\n' || line[n - 1] == '\r'))
            line[--n] = 0;
        ini_add(ini, ini->count, line);
    }
    free(line);
    fclose(f);
}

static int ini_save(ini_t *ini, const char *file)
{
    FILE *f = fopen(file, "wb");
    if (!f)
        return 0;
    for (int i = 0; i < ini->count; i++)
        fprintf(f, "%s\r\n", ini->lines[i]);
    return fclose(f) == 0;
}

/* Copies s without the blanks at both ends into out (size n). */
static void trim_copy(const char *s, size_t len, char *out, size_t n)
{
    while (len > 0 && isspace((unsigned char)*s)) { s++; len--; }
    while (len > 0 && isspace((unsigned char)s[len - 1])) len--;
    if (len >= n) len = n - 1;
    memcpy(out, s, len);
    out[len] = 0;
}

/* The section name of a "[name]" line, or 0 when the line is no section header. */
static int section_name(const char *line, char *out, size_t n)
{
    const char *s = line;
    while (isspace((unsigned char)*s)) s++;
    if (*s != '[')
        return 0;
    const char *e = strchr(s, ']');
    if (!e)
        return 0;
    trim_copy(s + 1, e - s - 1, out, n);
    return 1;
}

/* Splits a "key=value" line; 0 for comments and lines without '='. */
static int key_value(const char *line, char *key, size_t kn, char *value, size_t vn)
{
    const char *s = line;
    while (isspace((unsigned char)*s)) s++;
    if (*s == ';' || *s == '#' || *s == 0)
        return 0;
    const char *eq = strchr(s, '=');
    if (!eq)
        return 0;
    trim_copy(s, eq - s, key, kn);
    if (value)
        trim_copy(eq + 1, strlen(eq + 1), value, vn);
    return 1;
}

/* Index of the section's header line, or -1. */
static int find_section(ini_t *ini, const char *section)
{
    char name[1024];
    for (int i = 0; i < ini->count; i++)
        if (section_name(ini->lines[i], name, sizeof name) && strcasecmp(name, section) == 0)
            return i;
    return -1;
}

/* Index of the line after the section's last line. */
static int section_end(ini_t *ini, int header)
{
    char name[1024];
    int i = header + 1;
    while (i < ini->count && !section_name(ini->lines[i], name, sizeof name))
        i++;
    return i;
}

static int find_key(ini_t *ini, int header, const char *key, char *value, size_t vn)
{
    char k[1024];
    int end = section_end(ini, header);
    for (int i = header + 1; i < end; i++)
        if (key_value(ini->lines[i], k, sizeof k, value, vn) && strcasecmp(k, key) == 0)
            return i;
    return -1;
}

/* Copies a list of names, each ending with 0 and the list with a second 0, as Windows does. */
static int copy_list(char **names, int count, char *buf, int size)
{
    int pos = 0;
    for (int i = 0; i < count; i++) {
        int len = strlen(names[i]);
        if (pos + len + 2 > size)
            break;
        memcpy(buf + pos, names[i], len + 1);
        pos += len + 1;
    }
    if (size > 0)
        buf[pos < size ? pos : size - 1] = 0;
    return pos;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buf, int size, const char *file)
{
    ini_t ini;
    char value[4096];
    int n = 0;
    if (!buf || size <= 0)
        return 0;
    ini_load(&ini, file);
    if (!section) {
        char *names[1024];
        char name[1024];
        int count = 0;
        for (int i = 0; i < ini.count && count < 1024; i++)
            if (section_name(ini.lines[i], name, sizeof name))
                names[count++] = strdup(name);
        n = copy_list(names, count, buf, size);
        for (int i = 0; i < count; i++) free(names[i]);
        ini_free(&ini);
        return n;
    }
    int header = find_section(&ini, section);
    if (!key) {
        char *names[1024];
        char name[1024];
        int count = 0;
        if (header >= 0) {
            int end = section_end(&ini, header);
            for (int i = header + 1; i < end && count < 1024; i++)
                if (key_value(ini.lines[i], name, sizeof name, NULL, 0))
                    names[count++] = strdup(name);
        }
        n = copy_list(names, count, buf, size);
        for (int i = 0; i < count; i++) free(names[i]);
        ini_free(&ini);
        return n;
    }
    const char *result = def ? def : "";
    if (header >= 0 && find_key(&ini, header, key, value, sizeof value) >= 0)
        result = value;
    n = strlen(result);
    if (n > size - 1)
        n = size - 1;
    memcpy(buf, result, n);
    buf[n] = 0;
    ini_free(&ini);
    return n;
}

/* A null key deletes the section, a null value deletes the key; otherwise the key is set, and the
   section and the file are created when missing. Returns nonzero on success. */
long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    ini_t ini;
    char line[8192];
    if (!section || !file)
        return 0;
    ini_load(&ini, file);
    int header = find_section(&ini, section);
    if (!key) {
        if (header >= 0) {
            int end = section_end(&ini, header);
            while (end-- > header)
                ini_remove(&ini, header);
        }
    } else if (!value) {
        if (header >= 0) {
            int at = find_key(&ini, header, key, NULL, 0);
            if (at >= 0)
                ini_remove(&ini, at);
        }
    } else {
        snprintf(line, sizeof line, "%s=%s", key, value);
        if (header < 0) {
            char head[4096];
            snprintf(head, sizeof head, "[%s]", section);
            ini_add(&ini, ini.count, head);
            ini_add(&ini, ini.count, line);
        } else {
            int at = find_key(&ini, header, key, NULL, 0);
            if (at >= 0) {
                free(ini.lines[at]);
                ini.lines[at] = strdup(line);
            } else {
                int end = section_end(&ini, header);
                while (end > header + 1 && ini.lines[end - 1][0] == 0)
                    end--;
                ini_add(&ini, end, line);
            }
        }
    }
    int ok = ini_save(&ini, file);
    ini_free(&ini);
    return ok;
}

/* The space of the file system that holds the path; an empty path means the current directory. */
int GetDiskFreeSpaceEx(const char *path, unsigned long long *freeBytesAvailable,
                       unsigned long long *totalNumberOfBytes, unsigned long long *totalNumberOfFreeBytes)
{
    struct statvfs st;
    if (statvfs(path && *path ? path : ".", &st) != 0)
        return 0;
    if (freeBytesAvailable)
        *freeBytesAvailable = (unsigned long long)st.f_bavail * st.f_frsize;
    if (totalNumberOfBytes)
        *totalNumberOfBytes = (unsigned long long)st.f_blocks * st.f_frsize;
    if (totalNumberOfFreeBytes)
        *totalNumberOfFreeBytes = (unsigned long long)st.f_bfree * st.f_frsize;
    return 1;
}
