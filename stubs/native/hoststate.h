/* The stand-in PC's state folder for the native stand-ins, as HostState (stubs/WindowsHost) has it:
 * IXVEVO_HOST_STATE, default <temp>/ixvevo-host. record() appends a time-stamped line, printf-style,
 * to its record.log. */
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
