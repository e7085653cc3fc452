/* The stand-in PC's state folder for the native stand-ins, as HostState (stubs/WindowsHost) has it:
 * IXVEVO_HOST_STATE, default <temp>/ixvevo-host. record() appends a time-stamped line, printf-style,
 * to its record.log; read_file() reads a whole file. */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <time.h>

static void state_path(char *out, size_t size, const char *name)
{
    const char *dir = getenv("IXVEVO_HOST_STATE");
    const char *tmp = getenv("TMPDIR");
    if (dir && *dir) snprintf(out, size, "%s/%s", dir, name);
    else snprintf(out, size, "%s/ixvevo-host/%s", tmp && *tmp ? tmp : "/tmp", name);
}

static void record(const char *format, ...)
{
    char path[1024], stamp[32];
    time_t now = time(NULL);
    state_path(path, sizeof path, "record.log");
    strftime(stamp, sizeof stamp, "%Y-%m-%dT%H:%M:%S", localtime(&now));
    FILE *f = fopen(path, "a");
    if (!f) return;
    va_list args;
    va_start(args, format);
    fprintf(f, "%s ", stamp);
    vfprintf(f, format, args);
    fputc('\n', f);
    va_end(args);
    fclose(f);
}

/* The file's bytes, NUL-terminated (malloc'd; their count in *len when len is given), or NULL. */
static inline char *read_file(const char *path, long *len)
{
    FILE *f = fopen(path, "rb");
    char *data = NULL;
    long size = -1;
    if (f && fseek(f, 0, SEEK_END) == 0 && (size = ftell(f)) >= 0 && fseek(f, 0, SEEK_SET) == 0 && (data = malloc(size + 1))) {
        if (fread(data, 1, size, f) != (size_t)size) { free(data); data = NULL; }
        else data[size] = 0;
    }
    if (f) fclose(f);
    if (len) *len = size;
    return data;
}
