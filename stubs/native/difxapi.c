/* Stand-in for the Windows difxapi.dll functions that DIFxServiceClient (IXVEVO.PDUObjects.CSI)
 * calls: the driver store of the stand-in PC, System32/DriverStore/FileRepository in the state folder
 * (IXVEVO_HOST_STATE, default <temp>/ixvevo-host), the store that HostDifxHandler scans. A driver
 * package is its INF: pre-install copies it into a folder of its own, <name>_<n>; a package is in
 * the store while a copy of the same name and text is there. Answers are difxapi's codes. Paths are
 * UTF-16 (CharSet.Unicode), backslashes read as separators; pre-installs and uninstalls that change
 * the store are written to record.log. */
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>
#include "hoststate.h"

typedef int BOOL;
typedef uint32_t DWORD;
typedef uint16_t WCHAR;

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_ALREADY_EXISTS 183
#define ERROR_DRIVER_PACKAGE_NOT_IN_STORE 0xE0000302

/* A UTF-16 Windows path as a local UTF-8 path in out. */
static void local_path(const WCHAR *s, char *out, size_t size)
{
    size_t n = 0;
    for (; *s && n + 4 < size; s++) {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) { c = 0x10000 + ((c - 0xD800) << 10) + (s[1] - 0xDC00); s++; }
        if (c == '\\') c = '/';
        if (c < 0x80) out[n++] = (char)c;
        else if (c < 0x800) { out[n++] = (char)(0xC0 | c >> 6); out[n++] = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { out[n++] = (char)(0xE0 | c >> 12); out[n++] = (char)(0x80 | (c >> 6 & 0x3F)); out[n++] = (char)(0x80 | (c & 0x3F)); }
        else { out[n++] = (char)(0xF0 | c >> 18); out[n++] = (char)(0x80 | (c >> 12 & 0x3F)); out[n++] = (char)(0x80 | (c >> 6 & 0x3F)); out[n++] = (char)(0x80 | (c & 0x3F)); }
    }
    out[n] = 0;
}

/* The UTF-8 string as UTF-16 into out (when given); returns its length in WCHARs. */
static DWORD utf16(const char *s, WCHAR *out)
{
    DWORD n = 0;
    while (*s) {
        uint32_t c = (unsigned char)*s++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more ? 0x3F >> more : 0x7F;
        while (more-- && *s) c = c << 6 | (*s++ & 0x3F);
        if (c >= 0x10000) { if (out) { out[n] = (WCHAR)(0xD800 + ((c - 0x10000) >> 10)); out[n + 1] = (WCHAR)(0xDC00 + (c & 0x3FF)); } n += 2; }
        else { if (out) out[n] = (WCHAR)c; n++; }
    }
    return n;
}

static const char *base_name(const char *path)
{
    const char *slash = strrchr(path, '/');
    return slash ? slash + 1 : path;
}

/* Finds the store's copy of the INF (same name, same text) into copy; 0 when there is none. */
static int store_copy(const char *inf, char *copy, size_t size)
{
    char store[1024];
    long len, other;
    int found = 0;
    char *text = read_file(inf, &len);
    state_path(store, sizeof store, "System32/DriverStore/FileRepository");
    DIR *d = text ? opendir(store) : NULL;
    struct dirent *e;
    while (d && !found && (e = readdir(d))) {
        if (e->d_name[0] == '.') continue;
        snprintf(copy, size, "%s/%s/%s", store, e->d_name, base_name(inf));
        char *data = read_file(copy, &other);
        found = data && other == len && memcmp(data, text, len) == 0;
        free(data);
    }
    if (d) closedir(d);
    free(text);
    return found;
}

static void make_dirs(char *path)
{
    for (char *p = path + 1; *p; p++)
        if (*p == '/') { *p = 0; mkdir(path, 0777); *p = '/'; }
    mkdir(path, 0777);
}

DWORD DriverPackagePreinstallW(const WCHAR *infPath, DWORD flags)
{
    char inf[1024], copy[1024], folder[1024];
    long len;
    if (!infPath) return ERROR_INVALID_PARAMETER;
    local_path(infPath, inf, sizeof inf);
    char *text = read_file(inf, &len);
    if (!text) return ERROR_FILE_NOT_FOUND;
    if (store_copy(inf, copy, sizeof copy)) { free(text); return ERROR_ALREADY_EXISTS; }
    state_path(folder, sizeof folder, "System32/DriverStore/FileRepository");
    make_dirs(folder);
    size_t end = strlen(folder);
    struct stat st;
    for (int n = 1; snprintf(folder + end, sizeof folder - end, "/%s_%d", base_name(inf), n), stat(folder, &st) == 0; n++) ;
    mkdir(folder, 0777);
    snprintf(copy, sizeof copy, "%s/%s", folder, base_name(inf));
    FILE *f = fopen(copy, "wb");
    size_t written = f ? fwrite(text, 1, len, f) : 0;
    if (f) fclose(f);
    free(text);
    if (!f || written != (size_t)len) return ERROR_ACCESS_DENIED;
    record("difx preinstall %s -> %s", inf, copy);
    return ERROR_SUCCESS;
}

/* numOfChars counts the terminating null; a buffer too small gets the size it needs. */
DWORD DriverPackageGetPathW(const WCHAR *infPath, WCHAR *destInfPath, DWORD *numOfChars)
{
    char inf[1024], copy[1024];
    if (!infPath || !numOfChars) return ERROR_INVALID_PARAMETER;
    local_path(infPath, inf, sizeof inf);
    if (!store_copy(inf, copy, sizeof copy)) return ERROR_DRIVER_PACKAGE_NOT_IN_STORE;
    DWORD need = utf16(copy, NULL) + 1;
    if (!destInfPath || *numOfChars < need) { *numOfChars = need; return ERROR_INSUFFICIENT_BUFFER; }
    destInfPath[utf16(copy, destInfPath)] = 0;
    *numOfChars = need;
    return ERROR_SUCCESS;
}

/* Removes the package's folder from the store; no reboot is needed. */
DWORD DriverPackageUninstallW(const WCHAR *infPath, DWORD flags, void *installerInfo, BOOL *needReboot)
{
    char inf[1024], copy[1024];
    if (needReboot) *needReboot = 0;
    if (!infPath) return ERROR_INVALID_PARAMETER;
    local_path(infPath, inf, sizeof inf);
    if (!store_copy(inf, copy, sizeof copy)) return ERROR_DRIVER_PACKAGE_NOT_IN_STORE;
    unlink(copy);
    *strrchr(copy, '/') = 0;
    rmdir(copy);
    record("difx uninstall %s", inf);
    return ERROR_SUCCESS;
}
