/* Stand-in for the Windows kernel32.dll functions that Kernel32Marshaller (IXVEVO.CommonTools.CSI)
 * calls, answering from this Linux machine; its version is the stand-in PC's, Windows 7 SP1. Struct layouts are those of the 64-bit Windows headers.
 * Failures set errno to the Windows error code: Mono reads errno for SetLastError imports. */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/statvfs.h>
#include <sys/sysinfo.h>
#include <sys/utsname.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef uint16_t WORD, WCHAR;
typedef uint64_t ULONGLONG;

typedef struct { DWORD dwLength, dwMemoryLoad; ULONGLONG ullTotalPhys, ullAvailPhys, ullTotalPageFile,
    ullAvailPageFile, ullTotalVirtual, ullAvailVirtual, ullAvailExtendedVirtual; } MEMORYSTATUSEX;
typedef struct { WORD wProcessorArchitecture, wReserved; DWORD dwPageSize; void *lpMinimumApplicationAddress,
    *lpMaximumApplicationAddress; uintptr_t dwActiveProcessorMask; DWORD dwNumberOfProcessors, dwProcessorType,
    dwAllocationGranularity; WORD wProcessorLevel, wProcessorRevision; } SYSTEM_INFO;
typedef struct { DWORD dwOSVersionInfoSize, dwMajorVersion, dwMinorVersion, dwBuildNumber, dwPlatformId;
    WCHAR szCSDVersion[128]; WORD wServicePackMajor, wServicePackMinor, wSuiteMask; uint8_t wProductType, wReserved; } OSVERSIONINFOEXW;

#define ERROR_PATH_NOT_FOUND 3
#define ERROR_ACCESS_DENIED 5
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INVALID_PARAMETER 87
#define MOVEFILE_DELAY_UNTIL_REBOOT 4

static BOOL fail(DWORD code) { errno = (int)code; return 0; }

static DWORD win_error(int e)
{
    switch (e) {
    case ENOENT: return ERROR_PATH_NOT_FOUND;
    case ENOTDIR: return ERROR_PATH_NOT_FOUND;
    case EACCES: case EPERM: case EROFS: return ERROR_ACCESS_DENIED;
    default: return ERROR_INVALID_PARAMETER;
    }
}

/* UTF-16 (as Mono passes CharSet.Unicode strings) to a malloc'd UTF-8 string. */
static char *utf8(const WCHAR *s)
{
    size_t n = 0;
    while (s[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; out && i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = (char)(0xC0 | c >> 6); *p++ = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { *p++ = (char)(0xE0 | c >> 12); *p++ = (char)(0x80 | (c >> 6 & 0x3F)); *p++ = (char)(0x80 | (c & 0x3F)); }
        else { *p++ = (char)(0xF0 | c >> 18); *p++ = (char)(0x80 | (c >> 12 & 0x3F)); *p++ = (char)(0x80 | (c >> 6 & 0x3F)); *p++ = (char)(0x80 | (c & 0x3F)); }
    }
    if (out) *p = 0;
    return out;
}

BOOL GlobalMemoryStatusEx(MEMORYSTATUSEX *m)
{
    struct sysinfo si;
    if (!m || m->dwLength != sizeof *m) return fail(ERROR_INVALID_PARAMETER);
    if (sysinfo(&si) != 0) return fail(win_error(errno));
    DWORD len = m->dwLength;
    memset(m, 0, sizeof *m);
    m->dwLength = len;
    m->ullTotalPhys = (ULONGLONG)si.totalram * si.mem_unit;
    m->ullAvailPhys = (ULONGLONG)si.freeram * si.mem_unit;
    m->ullTotalPageFile = m->ullTotalPhys + (ULONGLONG)si.totalswap * si.mem_unit;
    m->ullAvailPageFile = m->ullAvailPhys + (ULONGLONG)si.freeswap * si.mem_unit;
    if (m->ullTotalPhys) m->dwMemoryLoad = (DWORD)(100 - m->ullAvailPhys * 100 / m->ullTotalPhys);
    return 1;
}

BOOL GetDiskFreeSpaceExW(const WCHAR *dir, ULONGLONG *avail, ULONGLONG *total, ULONGLONG *totalFree)
{
    struct statvfs v;
    char *path = dir ? utf8(dir) : strdup(".");
    int r = path ? statvfs(path, &v) : (errno = ENOMEM, -1);
    int e = errno;
    free(path);
    if (r != 0) return fail(win_error(e));
    if (avail) *avail = (ULONGLONG)v.f_bavail * v.f_frsize;
    if (total) *total = (ULONGLONG)v.f_blocks * v.f_frsize;
    if (totalFree) *totalFree = (ULONGLONG)v.f_bfree * v.f_frsize;
    return 1;
}

void GetNativeSystemInfo(SYSTEM_INFO *si)
{
    struct utsname u;
    memset(si, 0, sizeof *si);
    uname(&u);
    si->wProcessorArchitecture = !strcmp(u.machine, "x86_64") ? 9 : !strcmp(u.machine, "aarch64") ? 12 : 0;
    si->dwPageSize = (DWORD)sysconf(_SC_PAGESIZE);
    si->dwNumberOfProcessors = (DWORD)sysconf(_SC_NPROCESSORS_ONLN);
    si->dwAllocationGranularity = 65536;
}

/* Windows 7 SP1 (6.1.7601, Service Pack 1), as the stand-in PC's Environment.OSVersion reads;
 * an NT workstation. */
BOOL GetVersionExW(OSVERSIONINFOEXW *v)
{
    static const char sp[] = "Service Pack 1";
    if (!v || v->dwOSVersionInfoSize != sizeof *v) return fail(ERROR_INVALID_PARAMETER);
    memset((char *)v + sizeof(DWORD), 0, sizeof *v - sizeof(DWORD));
    v->dwMajorVersion = 6;
    v->dwMinorVersion = 1;
    v->dwBuildNumber = 7601;
    for (size_t i = 0; i < sizeof sp; i++) v->szCSDVersion[i] = (WCHAR)sp[i];
    v->wServicePackMajor = 1;
    v->dwPlatformId = 2;  /* VER_PLATFORM_WIN32_NT */
    v->wProductType = 1;  /* VER_NT_WORKSTATION */
    return 1;
}

/* Only delete-at-reboot is done: the request is appended to
 * $IXVEVO_HOST_STATE/PendingFileRenameOperations.txt (/tmp when the variable is unset). */
BOOL MoveFileExW(const WCHAR *existing, const WCHAR *newName, DWORD flags)
{
    if (!existing) return fail(ERROR_INVALID_PARAMETER);
    if (newName || !(flags & MOVEFILE_DELAY_UNTIL_REBOOT)) return fail(ERROR_NOT_SUPPORTED);
    const char *dir = getenv("IXVEVO_HOST_STATE");
    char file[4096];
    snprintf(file, sizeof file, "%s/PendingFileRenameOperations.txt", dir && *dir ? dir : "/tmp");
    char *path = utf8(existing);
    FILE *f = path ? fopen(file, "a") : NULL;
    int e = path ? errno : ENOMEM;
    if (f) { fprintf(f, "MoveFileEx-delete %s\n", path); e = fclose(f) ? errno : 0; }
    free(path);
    return (f && !e) ? 1 : fail(win_error(e));
}

BOOL Wow64DisableWow64FsRedirection(void **oldValue)
{
    if (oldValue) *oldValue = NULL;  /* no WOW64 here: nothing to turn off */
    return 1;
}

BOOL Wow64RevertWow64FsRedirection(void *oldValue)
{
    (void)oldValue;
    return 1;
}
