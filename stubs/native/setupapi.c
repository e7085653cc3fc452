/* Stand-in for the Windows setupapi.dll and cfgmgr32.dll functions that DeviceObject
 * (IXVEVO.ConnectManager.CSI) calls: the device list of the stand-in PC. Its devices are the lines
 * of usb.txt in the state folder (IXVEVO_HOST_STATE, default <temp>/ixvevo-host), "instance ID<TAB>
 * hardware ID"; removing a device takes its line out, and removals and re-enumerations are written
 * to record.log. Strings are char* (Mono passes CharSet.Auto strings as UTF-8 on Linux). */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "hoststate.h"

typedef int BOOL;
typedef uint32_t DWORD;
typedef struct { DWORD cbSize; uint8_t ClassGuid[16]; DWORD DevInst; uintptr_t Reserved; } SP_DEVINFO_DATA;

#define MAX_DEVICES 256
#define SPDRP_HARDWAREID 1
static char g_ids[MAX_DEVICES][512], g_hwids[MAX_DEVICES][512];
static int g_count;

static void load(void)
{
    char path[1024], line[1100];
    state_path(path, sizeof path, "usb.txt");
    FILE *f = fopen(path, "r");
    g_count = 0;
    while (f && g_count < MAX_DEVICES && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        char *tab = strchr(line, '\t');
        if (!tab) continue;
        *tab = 0;
        snprintf(g_ids[g_count], 512, "%s", line);
        snprintf(g_hwids[g_count], 512, "%s", tab + 1);
        g_count++;
    }
    if (f) fclose(f);
}

static int index_of(DWORD devInst) { return devInst >= 1 && (int)devInst <= g_count ? (int)devInst - 1 : -1; }

void *SetupDiGetClassDevsA(void *classGuid, const char *enumerator, void *hwnd, DWORD flags) { load(); return &g_count; }
void *SetupDiGetClassDevs(void *classGuid, const char *enumerator, void *hwnd, DWORD flags) { load(); return &g_count; }
BOOL SetupDiDestroyDeviceInfoList(void *set) { return 1; }

BOOL SetupDiEnumDeviceInfo(void *set, DWORD index, SP_DEVINFO_DATA *data)
{
    if ((int)index >= g_count) return 0;
    data->DevInst = index + 1;
    return 1;
}

DWORD CM_Get_Device_ID_Size(DWORD *len, DWORD devInst, DWORD flags)
{
    int i = index_of(devInst);
    *len = i < 0 ? 0 : (DWORD)strlen(g_ids[i]);
    return i < 0;
}

DWORD CM_Get_Device_ID(DWORD devInst, char *buffer, DWORD len, DWORD flags)
{
    int i = index_of(devInst);
    if (i < 0 || !buffer || len == 0) return 1;
    snprintf(buffer, len, "%s", g_ids[i]);
    return 0;
}

/* The hardware ID as a one-entry multi-string; every other property (config flags) is 0. */
BOOL SetupDiGetDeviceRegistryProperty(void *set, SP_DEVINFO_DATA *data, DWORD property, DWORD *type, void *buffer, DWORD size, DWORD *required)
{
    int i = index_of(data->DevInst);
    if (i < 0) return 0;
    if (property != SPDRP_HARDWAREID) {
        if (required) *required = 4;
        if (!buffer || size < 4) return 0;
        memset(buffer, 0, 4);
        return 1;
    }
    DWORD need = (DWORD)strlen(g_hwids[i]) + 2;
    if (type) *type = 7;
    if (required) *required = need;
    if (!buffer || size < need) return 0;
    memcpy(buffer, g_hwids[i], need - 1);
    ((char *)buffer)[need - 1] = 0;
    return 1;
}
BOOL SetupDiGetDeviceRegistryPropertyA(void *set, SP_DEVINFO_DATA *data, DWORD property, DWORD *type, void *buffer, DWORD size, DWORD *required)
{
    return SetupDiGetDeviceRegistryProperty(set, data, property, type, buffer, size, required);
}

BOOL SetupDiRemoveDevice(void *set, SP_DEVINFO_DATA *data)
{
    char path[1024];
    int i = index_of(data->DevInst);
    if (i < 0) return 0;
    state_path(path, sizeof path, "usb.txt");
    FILE *f = fopen(path, "w");
    for (int j = 0; f && j < g_count; j++)
        if (j != i && g_ids[j][0]) fprintf(f, "%s\t%s\n", g_ids[j], g_hwids[j]);
    if (f) fclose(f);
    record("usb remove %s", g_ids[i]);
    g_ids[i][0] = 0;
    return 1;
}

DWORD CMP_WaitNoPendingInstallEvents(DWORD timeout) { return 0; }

DWORD CM_Reenumerate_DevNode_Ex(DWORD devInst, DWORD flags, void *machine)
{
    int i = index_of(devInst);
    record("usb reenumerate %s", i < 0 ? "?" : g_ids[i]);
    return 0;
}
