/* Stand-in for the Windows wlanapi.dll (Native Wifi) functions that ManagedWiFi (IXVEVO.ConnectManager.CSI)
 * calls, itself and through NativeWifi.Wlan: the stand-in PC's one WLAN interface, over files in its state
 * folder (IXVEVO_HOST_STATE, default <temp>/ixvevo-host):
 *   wlan.txt       the access points in range, one BSS a line, tab-separated: SSID, authentication and
 *                  encryption (the profile XML's terms: open, shared, WPA, WPAPSK, WPA2, WPA2PSK; none, WEP,
 *                  TKIP, AES), channel centre frequency in kHz, the PC's address on that network (read by
 *                  HostNetworkIPChecker), the information elements the AP carries (hex bytes)
 *   wlanstate.txt  the network the PC is on: "connected<TAB>SSID<TAB>profile name", or nothing
 *   wlanprofiles/  the stored profiles, NAME.xml each, the XML WlanSetProfile stores and WlanGetProfile returns
 * WlanConnect moves the PC to the network of the profile when it is in range (else the PC is left off any
 * network, as Windows leaves it after a failed connection); WlanDisconnect takes it off. Each call that
 * changes something is written to record.log. Structures are those of wlanapi.h (64-bit), allocated with
 * malloc for WlanFreeMemory and for Mono, which frees a returned string with free. Strings are WCHAR, but
 * those ManagedWiFi passes with Marshal.StringToHGlobalAuto are char* (UTF-8 under Mono on Linux). */
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include "hoststate.h"

typedef int BOOL;
typedef uint8_t UCHAR;
typedef uint16_t WCHAR, USHORT;
typedef uint32_t DWORD, ULONG;
typedef int32_t LONG;
typedef uint64_t ULONGLONG;
typedef struct { DWORD Data1; USHORT Data2, Data3; UCHAR Data4[8]; } GUID;
typedef struct { ULONG uSSIDLength; UCHAR ucSSID[32]; } DOT11_SSID;
typedef struct { GUID InterfaceGuid; WCHAR strInterfaceDescription[256]; DWORD isState; } WLAN_INTERFACE_INFO;
typedef struct { DWORD dwNumberOfItems, dwIndex; WLAN_INTERFACE_INFO InterfaceInfo[1]; } WLAN_INTERFACE_INFO_LIST;
typedef struct { WCHAR strProfileName[256]; DOT11_SSID dot11Ssid; DWORD dot11BssType; ULONG uNumberOfBssids;
    BOOL bNetworkConnectable; DWORD wlanNotConnectableReason; ULONG uNumberOfPhyTypes; DWORD dot11PhyTypes[8];
    BOOL bMorePhyTypes; ULONG wlanSignalQuality; BOOL bSecurityEnabled; DWORD dot11DefaultAuthAlgorithm,
    dot11DefaultCipherAlgorithm, dwFlags, dwReserved; } WLAN_AVAILABLE_NETWORK;
typedef struct { DWORD dwNumberOfItems, dwIndex; WLAN_AVAILABLE_NETWORK Network[]; } WLAN_AVAILABLE_NETWORK_LIST;
typedef struct { DOT11_SSID dot11Ssid; ULONG uPhyId; UCHAR dot11Bssid[6]; DWORD dot11BssType, dot11BssPhyType;
    LONG lRssi; ULONG uLinkQuality; UCHAR bInRegDomain; USHORT usBeaconPeriod; ULONGLONG ullTimestamp,
    ullHostTimestamp; USHORT usCapabilityInformation; ULONG ulChCenterFrequency; ULONG uRateSetLength;
    USHORT usRateSet[126]; ULONG ulIeOffset, ulIeSize; } WLAN_BSS_ENTRY;
typedef struct { DWORD dwTotalSize, dwNumberOfItems; WLAN_BSS_ENTRY wlanBssEntries[]; } WLAN_BSS_LIST;
typedef struct { WCHAR strProfileName[256]; DWORD dwFlags; } WLAN_PROFILE_INFO;
typedef struct { DWORD dwNumberOfItems, dwIndex; WLAN_PROFILE_INFO ProfileInfo[]; } WLAN_PROFILE_INFO_LIST;
typedef struct { DWORD isState, wlanConnectionMode; WCHAR strProfileName[256]; DOT11_SSID dot11Ssid;
    DWORD dot11BssType; UCHAR dot11Bssid[6]; DWORD dot11PhyType; ULONG uDot11PhyIndex, wlanSignalQuality,
    ulRxRate, ulTxRate; BOOL bSecurityEnabled, bOneXEnabled; DWORD dot11AuthAlgorithm, dot11CipherAlgorithm;
    } WLAN_CONNECTION_ATTRIBUTES;
typedef struct { DWORD wlanConnectionMode; const WCHAR *strProfile; DOT11_SSID *pDot11Ssid; void *pDesiredBssidList;
    DWORD dot11BssType, dwFlags; } WLAN_CONNECTION_PARAMETERS;
_Static_assert(sizeof(WLAN_INTERFACE_INFO) == 532 && sizeof(WLAN_AVAILABLE_NETWORK) == 628
    && sizeof(WLAN_BSS_ENTRY) == 360 && sizeof(WLAN_PROFILE_INFO) == 516, "wlanapi.h layouts");

#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_ALREADY_EXISTS 183
#define ERROR_NOT_FOUND 1168
#define ERROR_BAD_PROFILE 1206
#define ERROR_INVALID_STATE 5023
#define WLAN_REASON_CODE_INVALID_PROFILE_SCHEMA 0x80001
#define STATE_CONNECTED 1
#define STATE_DISCONNECTED 4
#define MAX_BSS 64

static const GUID g_interface = { 0x0b1d5c3e, 0x7a2f, 0x4e61, { 0x9c, 0x38, 0x5d, 0x2e, 0x8f, 0x4a, 0x6b, 0x10 } };
static int g_client;
static struct { char ssid[33]; DWORD auth, cipher, frequency; UCHAR ie[1024]; ULONG ieSize; } g_bss[MAX_BSS];
static int g_bssCount;
static char g_onSsid[33], g_onProfile[256];

/* Splits a line at tabs in place; returns the number of fields. */
static int fields(char *line, char **out, int max)
{
    int n = 0;
    line[strcspn(line, "\r\n")] = 0;
    while (n < max) { out[n++] = line; if (!(line = strchr(line, '\t'))) break; *line++ = 0; }
    return n;
}

static DWORD lookup(const char *name, const char *const *names, const DWORD *values, int count)
{
    for (int i = 0; i < count; i++) if (strcmp(name, names[i]) == 0) return values[i];
    return 0;
}

static DWORD auth_of(const char *name)
{
    static const char *const names[] = { "open", "shared", "WPA", "WPAPSK", "WPA2", "WPA2PSK" };
    static const DWORD values[] = { 1, 2, 3, 4, 6, 7 };
    return lookup(name, names, values, 6);
}

static DWORD cipher_of(const char *name)
{
    static const char *const names[] = { "none", "WEP", "TKIP", "AES" };
    static const DWORD values[] = { 0, 0x101, 2, 4 };
    return lookup(name, names, values, 4);
}

static void load(void)
{
    char path[1024], line[4096], *f[6];
    state_path(path, sizeof path, "wlan.txt");
    FILE *file = fopen(path, "r");
    g_bssCount = 0;
    while (file && g_bssCount < MAX_BSS && fgets(line, sizeof line, file)) {
        int n = fields(line, f, 6);
        if (n < 4 || !*f[0]) continue;
        snprintf(g_bss[g_bssCount].ssid, 33, "%s", f[0]);
        g_bss[g_bssCount].auth = auth_of(f[1]);
        g_bss[g_bssCount].cipher = cipher_of(f[2]);
        g_bss[g_bssCount].frequency = (DWORD)strtoul(f[3], NULL, 10);
        g_bss[g_bssCount].ieSize = 0;
        for (const char *h = n > 5 ? f[5] : ""; h[0] && h[1] && g_bss[g_bssCount].ieSize < 1024; h += 2) {
            unsigned byte;
            if (sscanf(h, "%2x", &byte) == 1) g_bss[g_bssCount].ie[g_bss[g_bssCount].ieSize++] = (UCHAR)byte;
        }
        g_bssCount++;
    }
    if (file) fclose(file);
    g_onSsid[0] = g_onProfile[0] = 0;
    state_path(path, sizeof path, "wlanstate.txt");
    if ((file = fopen(path, "r"))) {
        if (fgets(line, sizeof line, file) && fields(line, f, 3) == 3 && strcmp(f[0], "connected") == 0) {
            snprintf(g_onSsid, sizeof g_onSsid, "%s", f[1]);
            snprintf(g_onProfile, sizeof g_onProfile, "%s", f[2]);
        }
        fclose(file);
    }
}

static void save(const char *what, const char *name)
{
    char path[1024];
    state_path(path, sizeof path, "wlanstate.txt");
    FILE *file = fopen(path, "w");
    if (file) { if (g_onSsid[0]) fprintf(file, "connected\t%s\t%s\n", g_onSsid, g_onProfile); fclose(file); }
    record("%s %s", what, name);
}

static int find_bss(const char *ssid)
{
    for (int i = 0; i < g_bssCount; i++) if (strcmp(g_bss[i].ssid, ssid) == 0) return i;
    return -1;
}

static void wide(WCHAR *out, size_t count, const char *s)
{
    size_t n = 0;
    while (*s && n + 1 < count) {
        unsigned c = (UCHAR)*s++;
        if (c >= 0xE0 && s[0] && s[1]) { c = (c & 0x0F) << 12 | (s[0] & 0x3F) << 6 | (s[1] & 0x3F); s += 2; }
        else if (c >= 0xC0 && s[0]) { c = (c & 0x1F) << 6 | (s[0] & 0x3F); s++; }
        out[n++] = (WCHAR)c;
    }
    out[n] = 0;
}

static char *narrow(const WCHAR *w)
{
    size_t n = 0, i = 0;
    while (w[n]) n++;
    char *s = malloc(3 * n + 1);
    for (; *w; w++) {
        if (*w < 0x80) s[i++] = (char)*w;
        else if (*w < 0x800) { s[i++] = (char)(0xC0 | *w >> 6); s[i++] = (char)(0x80 | (*w & 0x3F)); }
        else { s[i++] = (char)(0xE0 | *w >> 12); s[i++] = (char)(0x80 | (*w >> 6 & 0x3F)); s[i++] = (char)(0x80 | (*w & 0x3F)); }
    }
    s[i] = 0;
    return s;
}

/* The text of the first <tag> after the first "after" (or from the start). */
static int xml_text(const char *xml, const char *after, const char *tag, char *out, size_t size)
{
    char open[64];
    snprintf(open, sizeof open, "<%s>", tag);
    const char *p = after ? strstr(xml, after) : xml;
    if (!p || !(p = strstr(p, open))) return 0;
    p += strlen(open);
    size_t n = strcspn(p, "<");
    snprintf(out, size, "%.*s", (int)(n < size ? n : size - 1), p);
    return 1;
}

static char *read_profile(const char *name)
{
    char path[1024], file[1300];
    state_path(path, sizeof path, "wlanprofiles");
    snprintf(file, sizeof file, "%s/%s.xml", path, name);
    return read_file(file, NULL);
}

/* The stored profile names, sorted; *count of them. */
static char **profile_names(int *count)
{
    char path[1024];
    char **names = NULL;
    struct dirent *e;
    *count = 0;
    state_path(path, sizeof path, "wlanprofiles");
    DIR *dir = opendir(path);
    while (dir && (e = readdir(dir))) {
        size_t n = strlen(e->d_name);
        if (n <= 4 || strcmp(e->d_name + n - 4, ".xml") != 0) continue;
        names = realloc(names, (*count + 1) * sizeof *names);
        names[(*count)++] = strndup(e->d_name, n - 4);
    }
    if (dir) closedir(dir);
    for (int i = 1; i < *count; i++)
        for (int j = i; j > 0 && strcmp(names[j - 1], names[j]) > 0; j--) { char *t = names[j]; names[j] = names[j - 1]; names[j - 1] = t; }
    return names;
}

static void free_names(char **names, int count)
{
    for (int i = 0; i < count; i++) free(names[i]);
    free(names);
}

static int bad(void *client, const GUID *guid)
{
    return client != &g_client || (guid && memcmp(guid, &g_interface, sizeof *guid) != 0);
}

static void ssid_of(DOT11_SSID *out, const char *ssid)
{
    out->uSSIDLength = (ULONG)strlen(ssid);
    memcpy(out->ucSSID, ssid, out->uSSIDLength);
}

static DWORD phy_of(int i) { return g_bss[i].frequency < 3000000 ? 6 : 4; } /* ERP at 2.4 GHz, OFDM at 5 GHz */

DWORD WlanOpenHandle(DWORD clientVersion, void *reserved, DWORD *negotiatedVersion, void **client)
{
    if (clientVersion < 1 || clientVersion > 2) return ERROR_INVALID_PARAMETER;
    *negotiatedVersion = clientVersion;
    *client = &g_client;
    return 0;
}

DWORD WlanCloseHandle(void *client, void *reserved) { return bad(client, NULL) ? ERROR_INVALID_HANDLE : 0; }

void WlanFreeMemory(void *memory) { free(memory); }

DWORD WlanEnumInterfaces(void *client, void *reserved, WLAN_INTERFACE_INFO_LIST **list)
{
    *list = NULL;
    if (bad(client, NULL)) return ERROR_INVALID_HANDLE;
    load();
    *list = calloc(1, sizeof **list);
    (*list)->dwNumberOfItems = 1;
    (*list)->InterfaceInfo[0].InterfaceGuid = g_interface;
    wide((*list)->InterfaceInfo[0].strInterfaceDescription, 256, "Stand-in Wireless LAN Adapter");
    (*list)->InterfaceInfo[0].isState = g_onSsid[0] ? STATE_CONNECTED : STATE_DISCONNECTED;
    return 0;
}

DWORD WlanScan(void *client, const GUID *guid, void *ssid, void *ieData, void *reserved)
{
    return bad(client, guid) ? ERROR_INVALID_PARAMETER : 0;
}

/* One entry a network (SSID) in range, with the stored profile for it, if any. */
DWORD WlanGetAvailableNetworkList(void *client, const GUID *guid, DWORD flags, void *reserved, WLAN_AVAILABLE_NETWORK_LIST **list)
{
    int profiles, n = 0;
    *list = NULL;
    if (bad(client, guid)) return ERROR_INVALID_PARAMETER;
    load();
    char **names = profile_names(&profiles);
    *list = calloc(1, sizeof **list + g_bssCount * sizeof(WLAN_AVAILABLE_NETWORK));
    for (int i = 0; i < g_bssCount; i++) {
        if (find_bss(g_bss[i].ssid) != i) continue;
        WLAN_AVAILABLE_NETWORK *net = &(*list)->Network[n++];
        ssid_of(&net->dot11Ssid, g_bss[i].ssid);
        net->dot11BssType = 1;
        for (int j = i; j < g_bssCount; j++) net->uNumberOfBssids += strcmp(g_bss[j].ssid, g_bss[i].ssid) == 0;
        net->bNetworkConnectable = 1;
        net->uNumberOfPhyTypes = 1;
        net->dot11PhyTypes[0] = phy_of(i);
        net->wlanSignalQuality = 100;
        net->bSecurityEnabled = g_bss[i].auth != 1 || g_bss[i].cipher != 0;
        net->dot11DefaultAuthAlgorithm = g_bss[i].auth;
        net->dot11DefaultCipherAlgorithm = g_bss[i].cipher;
        for (int p = 0; p < profiles && !net->strProfileName[0]; p++) {
            char *xml = read_profile(names[p]), ssid[33];
            if (xml && xml_text(xml, "<SSID>", "name", ssid, sizeof ssid) && strcmp(ssid, g_bss[i].ssid) == 0) {
                wide(net->strProfileName, 256, names[p]);
                net->dwFlags |= 2;
            }
            free(xml);
        }
        if (strcmp(g_onSsid, g_bss[i].ssid) == 0) net->dwFlags |= 1;
    }
    (*list)->dwNumberOfItems = n;
    free_names(names, profiles);
    return 0;
}

/* The BSS entries (of the SSID, with that security, when one is given); the IE blocks follow them. */
DWORD WlanGetNetworkBssList(void *client, const GUID *guid, const DOT11_SSID *ssid, DWORD bssType, BOOL securityEnabled,
    void *reserved, WLAN_BSS_LIST **list)
{
    int match[MAX_BSS], n = 0;
    size_t size = sizeof(WLAN_BSS_LIST), ie;
    *list = NULL;
    if (bad(client, guid)) return ERROR_INVALID_PARAMETER;
    load();
    for (int i = 0; i < g_bssCount; i++) {
        if (ssid && (strlen(g_bss[i].ssid) != ssid->uSSIDLength || memcmp(g_bss[i].ssid, ssid->ucSSID, ssid->uSSIDLength) != 0
            || (g_bss[i].auth != 1 || g_bss[i].cipher != 0) != (securityEnabled != 0))) continue;
        match[n++] = i;
        size += sizeof(WLAN_BSS_ENTRY) + g_bss[i].ieSize;
    }
    *list = calloc(1, size + 8); /* readers may look a few bytes past the last element */
    (*list)->dwTotalSize = (DWORD)size;
    (*list)->dwNumberOfItems = n;
    ie = sizeof(WLAN_BSS_LIST) + n * sizeof(WLAN_BSS_ENTRY);
    for (int k = 0; k < n; k++) {
        int i = match[k];
        WLAN_BSS_ENTRY *e = &(*list)->wlanBssEntries[k];
        ssid_of(&e->dot11Ssid, g_bss[i].ssid);
        UCHAR bssid[6] = { 0x02, 0, 0, 0, 0, (UCHAR)(i + 1) };
        memcpy(e->dot11Bssid, bssid, 6);
        e->dot11BssType = 1;
        e->dot11BssPhyType = phy_of(i);
        e->lRssi = -50;
        e->uLinkQuality = 100;
        e->bInRegDomain = 1;
        e->usBeaconPeriod = 100;
        e->usCapabilityInformation = (USHORT)(1 | (g_bss[i].auth != 1 || g_bss[i].cipher != 0 ? 0x10 : 0));
        e->ulChCenterFrequency = g_bss[i].frequency;
        e->ulIeOffset = (ULONG)(ie - ((char *)e - (char *)*list));
        e->ulIeSize = g_bss[i].ieSize;
        memcpy((char *)*list + ie, g_bss[i].ie, g_bss[i].ieSize);
        ie += g_bss[i].ieSize;
    }
    return 0;
}

DWORD WlanQueryInterface(void *client, const GUID *guid, DWORD opCode, void *reserved, DWORD *dataSize, void **data, DWORD *valueType)
{
    *data = NULL;
    *dataSize = 0;
    *valueType = 0;
    if (bad(client, guid)) return ERROR_INVALID_PARAMETER;
    load();
    if (opCode == 6) { /* wlan_intf_opcode_interface_state */
        DWORD *state = malloc(sizeof *state);
        *state = g_onSsid[0] ? STATE_CONNECTED : STATE_DISCONNECTED;
        *data = state;
        *dataSize = sizeof *state;
        return 0;
    }
    if (opCode != 7) /* wlan_intf_opcode_current_connection */
        return ERROR_INVALID_PARAMETER;
    int i = find_bss(g_onSsid);
    if (i < 0) return ERROR_INVALID_STATE;
    WLAN_CONNECTION_ATTRIBUTES *a = calloc(1, sizeof *a);
    char *stored = read_profile(g_onProfile);
    a->isState = STATE_CONNECTED;
    a->wlanConnectionMode = stored ? 0 : 1;
    free(stored);
    wide(a->strProfileName, 256, g_onProfile);
    ssid_of(&a->dot11Ssid, g_onSsid);
    a->dot11BssType = 1;
    UCHAR bssid[6] = { 0x02, 0, 0, 0, 0, (UCHAR)(i + 1) };
    memcpy(a->dot11Bssid, bssid, 6);
    a->dot11PhyType = phy_of(i);
    a->wlanSignalQuality = 100;
    a->bSecurityEnabled = g_bss[i].auth != 1 || g_bss[i].cipher != 0;
    a->dot11AuthAlgorithm = g_bss[i].auth;
    a->dot11CipherAlgorithm = g_bss[i].cipher;
    *data = a;
    *dataSize = sizeof *a;
    return 0;
}

DWORD WlanGetProfileList(void *client, const GUID *guid, void *reserved, WLAN_PROFILE_INFO_LIST **list)
{
    int count;
    *list = NULL;
    if (bad(client, guid)) return ERROR_INVALID_PARAMETER;
    char **names = profile_names(&count);
    *list = calloc(1, sizeof **list + count * sizeof(WLAN_PROFILE_INFO));
    (*list)->dwNumberOfItems = count;
    for (int i = 0; i < count; i++) wide((*list)->ProfileInfo[i].strProfileName, 256, names[i]);
    free_names(names, count);
    return 0;
}

DWORD WlanGetProfile(void *client, const GUID *guid, const WCHAR *profileName, void *reserved, WCHAR **profileXml,
    DWORD *flags, DWORD *grantedAccess)
{
    if (bad(client, guid) || !profileName) return ERROR_INVALID_PARAMETER;
    char *name = narrow(profileName), *xml = read_profile(name);
    free(name);
    if (!xml) return ERROR_NOT_FOUND;
    size_t n = strlen(xml) + 1;
    *profileXml = malloc(n * sizeof(WCHAR));
    wide(*profileXml, n, xml);
    free(xml);
    if (flags) *flags = 0;
    if (grantedAccess) *grantedAccess = 0x70023; /* WLAN_WRITE_ACCESS */
    return 0;
}

DWORD WlanSetProfile(void *client, const GUID *guid, DWORD flags, const char *profileXml, const WCHAR *security,
    BOOL overwrite, void *reserved, DWORD *reasonCode)
{
    char name[256], ssid[33], path[1024], file[1300];
    *reasonCode = 0;
    if (bad(client, guid) || !profileXml) return ERROR_INVALID_PARAMETER;
    if (!xml_text(profileXml, NULL, "name", name, sizeof name) || !xml_text(profileXml, "<SSID>", "name", ssid, sizeof ssid)) {
        *reasonCode = WLAN_REASON_CODE_INVALID_PROFILE_SCHEMA;
        return ERROR_BAD_PROFILE;
    }
    char *existing = read_profile(name);
    free(existing);
    if (existing && !overwrite) return ERROR_ALREADY_EXISTS;
    state_path(path, sizeof path, "wlanprofiles");
    mkdir(path, 0777);
    snprintf(file, sizeof file, "%s/%s.xml", path, name);
    FILE *f = fopen(file, "w");
    if (!f) return ERROR_INVALID_PARAMETER;
    fputs(profileXml, f);
    fclose(f);
    record("wlan set profile %s", name);
    return 0;
}

DWORD WlanReasonCodeToString(DWORD reasonCode, DWORD bufferSize, char *buffer, void *reserved)
{
    const char *text = reasonCode == 0 ? "The operation succeeds."
        : reasonCode == WLAN_REASON_CODE_INVALID_PROFILE_SCHEMA ? "The profile is invalid according to the schema."
        : "Unknown reason code.";
    if (!buffer || bufferSize == 0) return ERROR_INVALID_PARAMETER;
    snprintf(buffer, bufferSize, "%s", text);
    return 0;
}

/* Connects with a stored profile (by name) or a temporary one (its XML): the PC goes to the profile's SSID. */
DWORD WlanConnect(void *client, const GUID *guid, const WLAN_CONNECTION_PARAMETERS *parameters, void *reserved)
{
    char name[256], ssid[33], what[300];
    if (bad(client, guid) || !parameters || !parameters->strProfile || parameters->wlanConnectionMode > 1) return ERROR_INVALID_PARAMETER;
    char *given = narrow(parameters->strProfile);
    char *xml = parameters->wlanConnectionMode == 0 ? read_profile(given) : strdup(given);
    DWORD result = !xml ? ERROR_NOT_FOUND : !xml_text(xml, NULL, "name", name, sizeof name)
        || !xml_text(xml, "<SSID>", "name", ssid, sizeof ssid) ? ERROR_BAD_PROFILE : 0;
    free(xml);
    free(given);
    if (result) return result;
    load();
    snprintf(what, sizeof what, "wlan connect %s ->", name);
    if (find_bss(ssid) < 0) { g_onSsid[0] = g_onProfile[0] = 0; save(what, "not in range"); return 0; }
    snprintf(g_onSsid, sizeof g_onSsid, "%s", ssid);
    snprintf(g_onProfile, sizeof g_onProfile, "%s", name);
    save(what, ssid);
    return 0;
}

DWORD WlanDisconnect(void *client, const GUID *guid, void *reserved)
{
    if (bad(client, guid)) return ERROR_INVALID_PARAMETER;
    load();
    char was[33];
    snprintf(was, sizeof was, "%s", g_onSsid);
    g_onSsid[0] = g_onProfile[0] = 0;
    save("wlan disconnect", was);
    return 0;
}
