/* Stand-in for Windows' powrprof.dll: the power-scheme functions and the battery query that
   GarriVel.AlienFusion.Domain.impl calls. It holds three default schemes (Balanced, High
   performance, Power saver) with a small set of subgroups and settings, lets them be copied,
   renamed, deleted, edited and activated, and keeps them while the process runs. The battery
   state is read from Linux's /sys/class/power_supply (or the folder $POWRPROF_POWER_SUPPLY). It also
   answers user32.dll's power-setting registrations for GarriVel.AlienFusion.Domain.impl's settings watcher. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <dirent.h>
#include <uchar.h>

typedef uint32_t DWORD;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_PARAMETER 87
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ACCESS_SCHEME 16
#define ACCESS_SUBGROUP 17
#define ACCESS_INDIVIDUAL_SETTING 18
#define MAX_SCHEMES 64
#define MAX_NAME 256

typedef struct { GUID guid; const char16_t *name, *desc; } SUBGROUP;
typedef struct {
    int sub; GUID guid; const char16_t *name, *desc; DWORD hidden;
    DWORD min, max; const char16_t *units; const char16_t *options[4];
    DWORD value[3][2]; /* AC and DC value by personality: performance, power saver, balanced */
} SETTING;

#define G(a, b, c, d0, d1, d2, d3, d4, d5, d6, d7) { a, b, c, { d0, d1, d2, d3, d4, d5, d6, d7 } }
static const SUBGROUP subgroups[] = {
    { G(0xfea3413e, 0x7e05, 0x4911, 0x9a, 0x71, 0x70, 0x03, 0x31, 0xf1, 0xc2, 0x94), u"Settings belonging to no subgroup", u"" },
    { G(0x0012ee47, 0x9041, 0x4b5d, 0x9b, 0x77, 0x53, 0x5f, 0xba, 0x8b, 0x14, 0x42), u"Hard disk", u"Hard disk power settings" },
    { G(0x238c9fa8, 0x0aad, 0x41ed, 0x83, 0xf4, 0x97, 0xbe, 0x24, 0x2c, 0x8f, 0x20), u"Sleep", u"When the computer sleeps" },
    { G(0x4f971e89, 0xeebd, 0x4455, 0xa8, 0xde, 0x9e, 0x59, 0x04, 0x0e, 0x73, 0x47), u"Power buttons and lid", u"What the power button and the lid do" },
    { G(0x54533251, 0x82be, 0x4824, 0x96, 0xc1, 0x47, 0xb6, 0x0b, 0x74, 0x0d, 0x00), u"Processor power management", u"Processor performance states" },
    { G(0x7516b95f, 0xf776, 0x4464, 0x8c, 0x53, 0x06, 0x16, 0x7f, 0x40, 0xcc, 0x99), u"Display", u"Display power settings" },
};
#define NSUBGROUPS (int)(sizeof subgroups / sizeof *subgroups)

static const SETTING settings[] = {
    { 0, G(0x245d8541, 0x3943, 0x4422, 0xb0, 0x25, 0x13, 0xa7, 0x84, 0xf6, 0x79, 0xb7), u"Power scheme personality", u"", 1,
      0, 0, 0, { u"High performance", u"Power saver", u"Balanced" }, { { 0, 0 }, { 1, 1 }, { 2, 2 } } },
    { 1, G(0x6738e2c4, 0xe8a5, 0x4a42, 0xb1, 0x6a, 0xe0, 0x40, 0xe7, 0x69, 0x75, 0x6e), u"Turn off hard disk after", u"Idle time before the hard disk stops", 0,
      0, 86400, u"Seconds", { 0 }, { { 1200, 1200 }, { 600, 300 }, { 1200, 600 } } },
    { 2, G(0x29f6c1db, 0x86da, 0x48c5, 0x9f, 0xdb, 0xf2, 0xb6, 0x7b, 0x1f, 0x44, 0xda), u"Sleep after", u"Idle time before the computer sleeps", 0,
      0, 86400, u"Seconds", { 0 }, { { 0, 1800 }, { 900, 600 }, { 1800, 900 } } },
    { 3, G(0x5ca83367, 0x6e45, 0x459f, 0xa2, 0x7b, 0x47, 0x6b, 0x1d, 0x01, 0xc9, 0x36), u"Lid close action", u"What closing the lid does", 0,
      0, 3, 0, { u"Do nothing", u"Sleep", u"Hibernate", u"Shut down" }, { { 0, 1 }, { 1, 1 }, { 1, 1 } } },
    { 3, G(0x7648efa3, 0xdd9c, 0x4e3e, 0xb5, 0x66, 0x50, 0xf9, 0x29, 0x38, 0x62, 0x80), u"Power button action", u"What pressing the power button does", 0,
      0, 3, 0, { u"Do nothing", u"Sleep", u"Hibernate", u"Shut down" }, { { 3, 3 }, { 1, 1 }, { 1, 1 } } },
    { 4, G(0x893dee8e, 0x2bef, 0x41e0, 0x89, 0xc6, 0xb5, 0x5d, 0x09, 0x29, 0x96, 0x4c), u"Minimum processor state", u"Lowest processor performance", 0,
      0, 100, u"%", { 0 }, { { 100, 100 }, { 5, 5 }, { 5, 5 } } },
    { 4, G(0xbc5038f7, 0x23e0, 0x4960, 0x96, 0xda, 0x33, 0xab, 0xaf, 0x59, 0x35, 0xec), u"Maximum processor state", u"Highest processor performance", 0,
      0, 100, u"%", { 0 }, { { 100, 100 }, { 100, 70 }, { 100, 100 } } },
    { 5, G(0x3c0bc021, 0xc8a8, 0x4e07, 0xa9, 0x73, 0x6b, 0x14, 0xcb, 0xcb, 0x2b, 0x7e), u"Turn off display after", u"Idle time before the display turns off", 0,
      0, 86400, u"Seconds", { 0 }, { { 900, 600 }, { 300, 120 }, { 600, 300 } } },
    { 5, G(0x17aaa29b, 0x8b43, 0x4b94, 0xaa, 0xfe, 0x35, 0xf6, 0x4d, 0xaf, 0x1e, 0xee), u"Dim display after", u"Idle time before the display dims", 1,
      0, 86400, u"Seconds", { 0 }, { { 300, 120 }, { 180, 60 }, { 300, 120 } } },
};
#define NSETTINGS (int)(sizeof settings / sizeof *settings)

typedef struct { GUID guid; char16_t name[MAX_NAME], desc[MAX_NAME]; DWORD value[NSETTINGS][2]; } SCHEME;
static SCHEME schemes[MAX_SCHEMES];
static int nschemes = -1;
static GUID active;

static const GUID defaults[3] = {
    G(0x8c5e7fda, 0xe8bf, 0x4a96, 0x9a, 0x85, 0xa6, 0xe2, 0x3a, 0x8c, 0x63, 0x5c),
    G(0xa1841308, 0x3541, 0x4fab, 0xbc, 0x81, 0xf7, 0x15, 0x56, 0xf2, 0x0b, 0x4a),
    G(0x381b4222, 0xf694, 0x41f0, 0x96, 0x85, 0xff, 0x5b, 0xb2, 0x60, 0xdf, 0x2e),
};
static const char16_t *defaultNames[3] = { u"High performance", u"Power saver", u"Balanced" };
static const char16_t *defaultDescs[3] = {
    u"Favors performance, but may use more energy.",
    u"Saves energy by reducing your computer's performance where possible.",
    u"Balances performance with energy consumption on capable hardware." };

static void u16copy(char16_t *to, const char16_t *from, size_t max) {
    size_t i = 0;
    for (; from && from[i] && i + 1 < max; i++) to[i] = from[i];
    to[i] = 0;
}

static size_t u16len(const char16_t *s) { size_t n = 0; while (s && s[n]) n++; return n; }

static void init(void) {
    if (nschemes >= 0) return;
    for (int p = 0; p < 3; p++) {
        schemes[p].guid = defaults[p];
        u16copy(schemes[p].name, defaultNames[p], MAX_NAME);
        u16copy(schemes[p].desc, defaultDescs[p], MAX_NAME);
        for (int s = 0; s < NSETTINGS; s++) {
            schemes[p].value[s][0] = settings[s].value[p][0];
            schemes[p].value[s][1] = settings[s].value[p][1];
        }
    }
    nschemes = 3;
    active = defaults[2];
}

static int same(const GUID *a, const GUID *b) { return a && b && memcmp(a, b, sizeof(GUID)) == 0; }

static SCHEME *findScheme(const GUID *g) {
    init();
    for (int i = 0; i < nschemes; i++) if (same(&schemes[i].guid, g)) return &schemes[i];
    return NULL;
}

static int findSubgroup(const GUID *g) {
    for (int i = 0; i < NSUBGROUPS; i++) if (same(&subgroups[i].guid, g)) return i;
    return -1;
}

static int findSetting(const GUID *sub, const GUID *g) {
    for (int i = 0; i < NSETTINGS; i++)
        if (same(&settings[i].guid, g) && (!sub || same(&subgroups[settings[i].sub].guid, sub))) return i;
    return -1;
}

static int optionCount(int s) { int n = 0; while (n < 4 && settings[s].options[n]) n++; return n; }

/* Copies a UTF-16 string with its terminating zero, as the Windows functions do. */
static DWORD giveString(const char16_t *s, unsigned char *buffer, DWORD *size) {
    DWORD needed = (DWORD)((u16len(s) + 1) * sizeof(char16_t));
    if (!size) return ERROR_INVALID_PARAMETER;
    if (!buffer) { *size = needed; return ERROR_SUCCESS; }
    if (*size < needed) { *size = needed; return ERROR_MORE_DATA; }
    memcpy(buffer, s ? s : u"", needed);
    *size = needed;
    return ERROR_SUCCESS;
}

static DWORD giveGuid(const GUID *g, unsigned char *buffer, DWORD *size) {
    if (!size) return ERROR_INVALID_PARAMETER;
    if (!buffer || *size < sizeof(GUID)) { *size = sizeof(GUID); return buffer ? ERROR_MORE_DATA : ERROR_SUCCESS; }
    memcpy(buffer, g, sizeof(GUID));
    *size = sizeof(GUID);
    return ERROR_SUCCESS;
}

DWORD PowerEnumerate(void *root, const GUID *scheme, const GUID *sub, int access, DWORD index, unsigned char *buffer, DWORD *size) {
    (void)root;
    init();
    if (access == ACCESS_SCHEME) {
        if (index >= (DWORD)nschemes) return ERROR_NO_MORE_ITEMS;
        return giveGuid(&schemes[index].guid, buffer, size);
    }
    if (scheme && !findScheme(scheme)) return ERROR_FILE_NOT_FOUND;
    if (access == ACCESS_SUBGROUP) {
        /* The settings of no subgroup are not listed as a subgroup. */
        if (index + 1 >= (DWORD)NSUBGROUPS) return ERROR_NO_MORE_ITEMS;
        return giveGuid(&subgroups[index + 1].guid, buffer, size);
    }
    if (access == ACCESS_INDIVIDUAL_SETTING) {
        int g = findSubgroup(sub);
        if (g < 0) return ERROR_FILE_NOT_FOUND;
        for (int s = 0; s < NSETTINGS; s++)
            if (settings[s].sub == g && index-- == 0) return giveGuid(&settings[s].guid, buffer, size);
        return ERROR_NO_MORE_ITEMS;
    }
    return ERROR_INVALID_PARAMETER;
}

static DWORD readText(const GUID *scheme, const GUID *sub, const GUID *setting, int description, unsigned char *buffer, DWORD *size) {
    if (setting) {
        int s = findSetting(sub, setting);
        if (s < 0) return ERROR_FILE_NOT_FOUND;
        return giveString(description ? settings[s].desc : settings[s].name, buffer, size);
    }
    if (sub) {
        int g = findSubgroup(sub);
        if (g < 0) return ERROR_FILE_NOT_FOUND;
        return giveString(description ? subgroups[g].desc : subgroups[g].name, buffer, size);
    }
    SCHEME *p = findScheme(scheme);
    if (!p) return ERROR_FILE_NOT_FOUND;
    return giveString(description ? p->desc : p->name, buffer, size);
}

DWORD PowerReadFriendlyName(void *root, const GUID *scheme, const GUID *sub, const GUID *setting, unsigned char *buffer, DWORD *size) {
    (void)root;
    return readText(scheme, sub, setting, 0, buffer, size);
}

DWORD PowerReadDescription(void *root, const GUID *scheme, const GUID *sub, const GUID *setting, unsigned char *buffer, DWORD *size) {
    (void)root;
    return readText(scheme, sub, setting, 1, buffer, size);
}

DWORD PowerWriteFriendlyName(void *root, const GUID *scheme, const GUID *sub, const GUID *setting, const unsigned char *buffer, DWORD size) {
    (void)root;
    SCHEME *p = findScheme(scheme);
    if (!p) return ERROR_FILE_NOT_FOUND;
    if (sub || setting || !buffer) return ERROR_INVALID_PARAMETER;
    char16_t name[MAX_NAME] = { 0 };
    memcpy(name, buffer, size < sizeof name - sizeof(char16_t) ? size : sizeof name - sizeof(char16_t));
    u16copy(p->name, name, MAX_NAME);
    return ERROR_SUCCESS;
}

DWORD PowerGetActiveScheme(void *root, GUID **activeScheme) {
    (void)root;
    init();
    if (!activeScheme) return ERROR_INVALID_PARAMETER;
    *activeScheme = malloc(sizeof(GUID)); /* freed by the caller, as LocalFree frees Windows' copy */
    **activeScheme = active;
    return ERROR_SUCCESS;
}

DWORD PowerSetActiveScheme(void *root, const GUID *scheme) {
    (void)root;
    if (!findScheme(scheme)) return ERROR_FILE_NOT_FOUND;
    active = *scheme;
    return ERROR_SUCCESS;
}

DWORD PowerDuplicateScheme(void *root, const GUID *source, GUID **destination) {
    (void)root;
    SCHEME *p = findScheme(source);
    if (!p) return ERROR_FILE_NOT_FOUND;
    if (!destination) return ERROR_INVALID_PARAMETER;
    if (nschemes == MAX_SCHEMES) return ERROR_ACCESS_DENIED;
    SCHEME copy = *p;
    if (*destination) copy.guid = **destination;
    else {
        FILE *random = fopen("/dev/urandom", "rb");
        if (!random || fread(&copy.guid, sizeof(GUID), 1, random) != 1) { if (random) fclose(random); return ERROR_ACCESS_DENIED; }
        fclose(random);
        copy.guid.d3 = (uint16_t)((copy.guid.d3 & 0x0fff) | 0x4000);
        copy.guid.d4[0] = (uint8_t)((copy.guid.d4[0] & 0x3f) | 0x80);
        *destination = malloc(sizeof(GUID));
        **destination = copy.guid;
    }
    if (findScheme(&copy.guid)) return ERROR_ACCESS_DENIED;
    schemes[nschemes++] = copy;
    return ERROR_SUCCESS;
}

DWORD PowerDeleteScheme(void *root, const GUID *scheme) {
    (void)root;
    SCHEME *p = findScheme(scheme);
    if (!p) return ERROR_FILE_NOT_FOUND;
    if (same(scheme, &active)) return ERROR_ACCESS_DENIED;
    int i = (int)(p - schemes);
    memmove(&schemes[i], &schemes[i + 1], (size_t)(nschemes - i - 1) * sizeof(SCHEME));
    nschemes--;
    return ERROR_SUCCESS;
}

static DWORD readValue(const GUID *scheme, const GUID *sub, const GUID *setting, int dc, DWORD *value) {
    SCHEME *p = findScheme(scheme);
    int s = findSetting(sub, setting);
    if (!p || s < 0) return ERROR_FILE_NOT_FOUND;
    if (!value) return ERROR_INVALID_PARAMETER;
    *value = p->value[s][dc];
    return ERROR_SUCCESS;
}

static DWORD writeValue(const GUID *scheme, const GUID *sub, const GUID *setting, int dc, DWORD value) {
    SCHEME *p = findScheme(scheme);
    int s = findSetting(sub, setting);
    if (!p || s < 0) return ERROR_FILE_NOT_FOUND;
    if (optionCount(s) ? value >= (DWORD)optionCount(s) : value < settings[s].min || value > settings[s].max)
        return ERROR_INVALID_PARAMETER;
    p->value[s][dc] = value;
    return ERROR_SUCCESS;
}

DWORD PowerReadACValueIndex(void *root, const GUID *scheme, const GUID *sub, const GUID *setting, DWORD *value) {
    (void)root; return readValue(scheme, sub, setting, 0, value);
}
DWORD PowerReadDCValueIndex(void *root, const GUID *scheme, const GUID *sub, const GUID *setting, DWORD *value) {
    (void)root; return readValue(scheme, sub, setting, 1, value);
}
DWORD PowerWriteACValueIndex(void *root, const GUID *scheme, const GUID *sub, const GUID *setting, DWORD value) {
    (void)root; return writeValue(scheme, sub, setting, 0, value);
}
DWORD PowerWriteDCValueIndex(void *root, const GUID *scheme, const GUID *sub, const GUID *setting, DWORD value) {
    (void)root; return writeValue(scheme, sub, setting, 1, value);
}

DWORD PowerReadSettingAttributes(const GUID *sub, const GUID *setting) {
    int s = findSetting(sub, setting);
    return s < 0 ? 0 : settings[s].hidden;
}

static DWORD readLimit(const GUID *sub, const GUID *setting, int which, DWORD *value) {
    int s = findSetting(sub, setting);
    if (s < 0 || optionCount(s)) return ERROR_FILE_NOT_FOUND;
    if (!value) return ERROR_INVALID_PARAMETER;
    *value = which == 0 ? settings[s].min : which == 1 ? settings[s].max : 1;
    return ERROR_SUCCESS;
}

DWORD PowerReadValueMin(void *root, const GUID *sub, const GUID *setting, DWORD *value) { (void)root; return readLimit(sub, setting, 0, value); }
DWORD PowerReadValueMax(void *root, const GUID *sub, const GUID *setting, DWORD *value) { (void)root; return readLimit(sub, setting, 1, value); }
DWORD PowerReadValueIncrement(void *root, const GUID *sub, const GUID *setting, DWORD *value) { (void)root; return readLimit(sub, setting, 2, value); }

DWORD PowerReadValueUnitsSpecifier(void *root, const GUID *sub, const GUID *setting, unsigned char *buffer, DWORD *size) {
    (void)root;
    int s = findSetting(sub, setting);
    if (s < 0 || optionCount(s)) return ERROR_FILE_NOT_FOUND;
    return giveString(settings[s].units, buffer, size);
}

DWORD PowerReadPossibleFriendlyName(void *root, const GUID *sub, const GUID *setting, DWORD index, unsigned char *buffer, DWORD *size) {
    (void)root;
    int s = findSetting(sub, setting);
    if (s < 0 || index >= (DWORD)optionCount(s)) return ERROR_FILE_NOT_FOUND;
    return giveString(settings[s].options[index], buffer, size);
}

/* SystemBatteryState (level 5) only. */
typedef struct {
    uint8_t AcOnLine, BatteryPresent, Charging, Discharging, Spare1[3], Tag;
    DWORD MaxCapacity, RemainingCapacity, Rate, EstimatedTime, DefaultAlert1, DefaultAlert2;
} SYSTEM_BATTERY_STATE;

static int readFile(const char *dir, const char *name, const char *file, char *text, size_t max) {
    char path[1024];
    snprintf(path, sizeof path, "%s/%s/%s", dir, name, file);
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    size_t n = fread(text, 1, max - 1, f);
    fclose(f);
    text[n] = 0;
    while (n && (text[n - 1] == '\n' || text[n - 1] == ' ')) text[--n] = 0;
    return 1;
}

int32_t CallNtPowerInformation(int level, void *input, DWORD inputLength, void *output, DWORD outputLength) {
    (void)input; (void)inputLength;
    const int32_t STATUS_INVALID_PARAMETER = (int32_t)0xC000000D, STATUS_BUFFER_TOO_SMALL = (int32_t)0xC0000023;
    if (level != 5) return STATUS_INVALID_PARAMETER;
    if (!output || outputLength < sizeof(SYSTEM_BATTERY_STATE)) return STATUS_BUFFER_TOO_SMALL;
    SYSTEM_BATTERY_STATE state = { 0 };
    int mains = 0, mainsOnline = 0;
    const char *dir = getenv("POWRPROF_POWER_SUPPLY");
    if (!dir) dir = "/sys/class/power_supply";
    DIR *d = opendir(dir);
    struct dirent *e;
    char type[64], text[64];
    while (d && (e = readdir(d))) {
        if (e->d_name[0] == '.' || !readFile(dir, e->d_name, "type", type, sizeof type)) continue;
        if (!strcmp(type, "Mains")) {
            mains = 1;
            if (readFile(dir, e->d_name, "online", text, sizeof text) && atoi(text)) mainsOnline = 1;
        } else if (!strcmp(type, "Battery") && !state.BatteryPresent) {
            state.BatteryPresent = 1;
            state.MaxCapacity = 100;
            if (readFile(dir, e->d_name, "capacity", text, sizeof text)) state.RemainingCapacity = (DWORD)atoi(text);
            if (readFile(dir, e->d_name, "status", text, sizeof text)) {
                state.Charging = !strcmp(text, "Charging");
                state.Discharging = !strcmp(text, "Discharging");
            }
        }
    }
    if (d) closedir(d);
    /* A computer with no power-supply report runs on mains. */
    state.AcOnLine = (uint8_t)(mains ? mainsOnline : !state.Discharging);
    state.EstimatedTime = 0xFFFFFFFF;
    memcpy(output, &state, sizeof state);
    return 0;
}

/* user32.dll's power-setting registrations, which GarriVel.AlienFusion.Domain.impl's settings watcher makes for its window: a
   handle for each, until it is unregistered. No notification is broadcast here. */
#define MAX_REGISTRATIONS 64
static struct { void *window; GUID setting; int used; } registrations[MAX_REGISTRATIONS];

void *RegisterPowerSettingNotification(void *recipient, const GUID *setting, DWORD flags) {
    (void)flags;
    if (!recipient || !setting) return NULL;
    for (int i = 0; i < MAX_REGISTRATIONS; i++)
        if (!registrations[i].used) {
            registrations[i].window = recipient;
            registrations[i].setting = *setting;
            registrations[i].used = 1;
            return &registrations[i];
        }
    return NULL;
}

int UnregisterPowerSettingNotification(void *handle) {
    for (int i = 0; i < MAX_REGISTRATIONS; i++)
        if (handle == &registrations[i] && registrations[i].used) { registrations[i].used = 0; return 1; }
    return 0;
}
