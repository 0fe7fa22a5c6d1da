/*
 * Stand-in for the USB boards (VID 0x187C) and the Windows calls that reach them: hid.dll,
 * setupapi.dll and the kernel32.dll file calls (CreateFile, ReadFile, WriteFile, CloseHandle) of
 * GarriVel.MasterIOBoard.Communication.PID0x513's Hid. Built into libgarrivel-board.so (stubs/Stubs.csproj) and mapped in place of those DLLs by the dllmap of
 * GarriVel.MasterIOBoard.Communication.PID0x513.dll.config.
 *
 * Each board keeps its state (status, chassis, thermal configuration, fan mode and duties,
 * vents, door, data blocks, model, firmware, flash while in the bootloader) and answers the
 * reports GarriVel.MasterIOBoard.Communication.PID0x513 sends. Every report received is appended to the log file named by
 * GARRIVEL_BOARD_LOG (default /tmp/garrivel-board.log), one line each: the board's product ID as
 * it shows, "out" (HidD_SetOutputReport) or "write" (WriteFile, bootloader), and the bytes in hex.
 *
 * Environment, read when a board is first seen: GARRIVEL_BOARDS, the product IDs plugged in, in
 * hex (default "513,518"); GARRIVEL_BOARD_CHASSIS, the chassis type nibble (default 4,
 * XPS_SFF9010); GARRIVEL_BOARD_THERMAL, the thermal configuration nibble (default 1);
 * GARRIVEL_BOARD_FIRMWARE, the firmware version (default 102). GarriVelBoardPlug(pid, plugged)
 * plugs a board in or out while running; GarriVelBoardList gives the plugged ones to the WMI
 * stand-in. GarriVelBoardSet(pid, chassis, thermal) changes what a board reports;
 * GarriVelBoardOpenLists counts the SetupAPI device lists not freed yet.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define VID 0x187C
#define MAX_BOARDS 16
#define HANDLE_BASE 0x100
#define DEVINFO_HANDLE ((void *)0x400)
#define FLASH_SIZE 0x8000
#define PAGE 512

/* Command bytes (byte 1 of output report 2), as in GarriVel.MasterIOBoard.Communication. */
enum { OS_START = 0x01, OS_BOOT_TIME = 0x02, OS_RESET = 0x03, WRITE_START = 0x04, WRITE_END = 0x05,
       GET_STATUS = 0x06, BOOT_MODE = 0x08, FORCE_BOOT_MODE = 0x09, GET_INFO = 0x0A, CAPTAIN = 0x0B,
       USB_REBOOT = 0x0C, DOOR = 0x0D, SENSOR = 0x10, RPM = 0x11, FAN_MODE = 0x12, FAN_SPEED = 0x13,
       CONFIG = 0x14 };
enum { READY = 1, NOT_RESPONDING = 2 };
enum { DFU_RESET = 2 };
enum { DATA_MODEL = 1, DATA_THERMAL = 2, DATA_VENTS_PERSISTENT = 3, DATA_VENTS_POWER_ON = 4, DATA_VENTS_TRIGGER = 5 };

typedef struct {
    uint16_t pid;
    int plugged, bootloader, boot_armed, busy;
    uint8_t reply[9];
    uint8_t chassis, thermal, fan_mode, door_closed, vents, vents_persistent, vents_power_on, vents_ref;
    uint16_t vents_trigger, tempo;
    uint8_t duty[128];
    int block_id, block_len, last_was_data;
    uint8_t block[4096];
    uint8_t fan_curve[4096];
    int fan_curve_len;
    char model[256], firmware[16];
    uint8_t flash[FLASH_SIZE], page_written[FLASH_SIZE / PAGE], bl_reply[61];
    int unlocked, validated;
} board;

/* The machine's boards. Mono loads a copy of this library from each folder it finds it in (the
 * tests' and the suite's bin/); all copies in a process share one machine, whose address the first
 * publishes in GARRIVEL_BOARD_SHARED ("pid:address"; another process, which inherits it, makes
 * its own). */
typedef struct {
    pthread_mutex_t lock;
    int board_count, plugged_read, open_lists;
    board boards[MAX_BOARDS];
} machine;

static machine *shared(void)
{
    static machine *m;
    static pthread_mutex_t init = PTHREAD_MUTEX_INITIALIZER;
    if (m) return m;
    pthread_mutex_lock(&init);
    if (!m) {
        const char *v = getenv("GARRIVEL_BOARD_SHARED");
        int pid;
        void *address;
        if (v && sscanf(v, "%d:%p", &pid, &address) == 2 && pid == getpid()) {
            m = address;
        } else {
            char text[64];
            m = calloc(1, sizeof *m);
            pthread_mutex_init(&m->lock, NULL);
            snprintf(text, sizeof text, "%d:%p", getpid(), (void *)m);
            setenv("GARRIVEL_BOARD_SHARED", text, 1);
        }
    }
    pthread_mutex_unlock(&init);
    return m;
}

#define boards (shared()->boards)
#define board_count (shared()->board_count)
#define lock (shared()->lock)

static int env_int(const char *name, int fallback, int base)
{
    const char *v = getenv(name);
    return v && *v ? (int)strtol(v, NULL, base) : fallback;
}

static board *find_board(uint16_t pid, int create)
{
    for (int i = 0; i < board_count; i++)
        if (boards[i].pid == pid) return &boards[i];
    if (!create || board_count == MAX_BOARDS) return NULL;
    board *b = &boards[board_count++];
    memset(b, 0, sizeof *b);
    b->pid = pid;
    b->chassis = env_int("GARRIVEL_BOARD_CHASSIS", 4, 10);
    b->thermal = env_int("GARRIVEL_BOARD_THERMAL", 1, 10);
    b->fan_mode = 1;
    b->door_closed = 1;
    b->vents_ref = 0xFF;
    memset(b->duty, 50, sizeof b->duty);
    snprintf(b->firmware, sizeof b->firmware, "%08d", env_int("GARRIVEL_BOARD_FIRMWARE", 102, 10));
    memset(b->flash, 0xFF, sizeof b->flash);
    return b;
}

/* Boards named by GARRIVEL_BOARDS are plugged in when first seen. */
static void read_plugged_boards(void)
{
    if (shared()->plugged_read) return;
    shared()->plugged_read = 1;
    const char *v = getenv("GARRIVEL_BOARDS");
    char list[256];
    snprintf(list, sizeof list, "%s", v ? v : "513,518");
    for (char *save, *t = strtok_r(list, ", ", &save); t; t = strtok_r(NULL, ", ", &save))
        find_board((uint16_t)strtol(t, NULL, 16), 1)->plugged = 1;
}

static uint16_t shown_pid(const board *b) { return b->bootloader ? (uint16_t)(0x8000 | b->pid) : b->pid; }

static board *board_of(void *handle)
{
    intptr_t i = (intptr_t)handle - HANDLE_BASE;
    return i >= 0 && i < board_count && boards[i].plugged ? &boards[i] : NULL;
}

static void log_report(const board *b, const char *kind, const uint8_t *data, int length)
{
    const char *path = getenv("GARRIVEL_BOARD_LOG");
    FILE *f = fopen(path && *path ? path : "/tmp/garrivel-board.log", "a");
    if (!f) return;
    fprintf(f, "%04X %s", shown_pid(b), kind);
    for (int i = 0; i < length; i++) fprintf(f, " %02X", data[i]);
    fputc('\n', f);
    fclose(f);
}

/* The bootloader's CRC: reflected CCITT (0x8408) from 0, as GarriVel.MasterIOBoard.Communication.PID0x513's BootloaderCommunication. */
static uint16_t crc16(const uint8_t *data, int length, uint16_t crc)
{
    for (int i = 0; i < length; i++) {
        crc ^= data[i];
        for (int bit = 0; bit < 8; bit++) crc = (crc & 1) ? (uint16_t)((crc >> 1) ^ 0x8408) : (uint16_t)(crc >> 1);
    }
    return crc;
}

static int average_duty(const board *b)
{
    int sum = 0;
    for (int i = 0; i < 128; i++) sum += b->duty[i];
    return sum / 128;
}

/* A data block ends: its bytes become the board's setting. */
static void commit_block(board *b)
{
    switch (b->block_id) {
    case DATA_MODEL:
        memcpy(b->model, b->block, b->block_len < 255 ? b->block_len : 255);
        b->model[b->block_len < 255 ? b->block_len : 255] = 0;
        break;
    case DATA_THERMAL:
        memcpy(b->fan_curve, b->block, b->block_len);
        b->fan_curve_len = b->block_len;
        break;
    case DATA_VENTS_PERSISTENT: b->vents_persistent = b->block[0]; break;
    case DATA_VENTS_POWER_ON: b->vents_power_on = b->block[0]; break;
    case DATA_VENTS_TRIGGER:
        b->vents_ref = b->block[0];
        b->vents_trigger = (uint16_t)(b->block[1] << 8 | b->block[2]);
        break;
    }
    b->block_id = 0;
}

static void output_report(board *b, const uint8_t *r)
{
    int all_zero = 1;
    for (int i = 2; i < 9; i++) all_zero &= r[i] == 0;

    if (b->block_id) {
        if (r[1] == WRITE_START && r[2] == b->block_id && b->last_was_data) { b->last_was_data = 0; return; }
        if (r[1] == WRITE_END && all_zero) { commit_block(b); return; }
        if (b->block_len + 8 <= (int)sizeof b->block) { memcpy(b->block + b->block_len, r + 1, 8); b->block_len += 8; }
        b->last_was_data = 1;
        return;
    }

    memset(b->reply, 0, sizeof b->reply);
    uint8_t id = r[2] & 0x7F;
    int rpm;
    switch (r[1]) {
    case GET_STATUS:
        b->reply[0] = b->busy > 0 ? NOT_RESPONDING : READY;
        if (b->busy > 0) b->busy--;
        b->reply[1] = b->chassis & 0x0F;
        b->reply[2] = b->door_closed;
        b->reply[4] = b->thermal & 0x0F;
        b->reply[5] = b->fan_mode;
        break;
    case OS_RESET:
        b->busy = 3; /* the board answers NotResponding to three status requests while it resets */
        if (r[2] == DFU_RESET) b->bootloader = 1;
        break;
    case OS_START: break;
    case OS_BOOT_TIME: b->tempo = (uint16_t)(r[2] << 8 | r[3]); break;
    case WRITE_START: b->block_id = r[2]; b->block_len = 0; b->last_was_data = 0; break;
    case GET_INFO: memcpy(b->reply + 1, b->firmware, 8); break;
    case CAPTAIN: if (r[2] == 2) b->vents = r[3]; break;
    case DOOR: if (r[2] == 1) b->door_closed = 0; break;
    case SENSOR:
        b->reply[0] = (uint8_t)(30 + 2 * id + (100 - average_duty(b)) / 4);
        b->reply[1] = id;
        break;
    case RPM:
        rpm = b->duty[id] * 30;
        b->reply[0] = (uint8_t)(rpm >> 8);
        b->reply[1] = (uint8_t)rpm;
        b->reply[2] = (uint8_t)(b->duty[id] * 255 / 100);
        b->reply[3] = id;
        break;
    case FAN_MODE: b->fan_mode = r[3]; break;
    case FAN_SPEED: b->duty[id] = r[3] > 100 ? 100 : r[3]; break;
    case CONFIG: {
        /* The last three bytes of fan-curve data hold its own CRC record; the CRC covers the rest. */
        uint16_t crc = crc16(b->fan_curve, b->fan_curve_len > 3 ? b->fan_curve_len - 3 : 0, 0);
        if (r[2] == 0x08) { b->reply[1] = (uint8_t)(crc >> 8); b->reply[2] = (uint8_t)crc; }
        if (r[2] == 0x07) b->reply[1] = b->fan_curve_len ? b->fan_curve[0] : 0;
        break;
    }
    case BOOT_MODE: b->boot_armed = 1; break;
    case FORCE_BOOT_MODE: if (b->boot_armed) b->bootloader = 1; break;
    }
}

/* Bootloader commands come through WriteFile: 02, length, command, parameters. */
static void bootloader_command(board *b, const uint8_t *r)
{
    uint8_t cmd = r[2];
    uint16_t addr = (uint16_t)(r[3] | r[4] << 8), crc = 0;
    int n = r[1] - 3, status = 0;
    memset(b->bl_reply, 0, sizeof b->bl_reply);
    switch (cmd) {
    case 0xF7: b->unlocked = r[3] == 0xA5 && r[4] == 0xF1; break;
    case 0xF1:
        if (!b->unlocked || addr >= FLASH_SIZE) { status = 1; break; }
        memset(b->flash + addr / PAGE * PAGE, 0xFF, PAGE);
        b->page_written[addr / PAGE] = 0;
        b->validated = 0;
        break;
    case 0xF2:
        if (!b->unlocked || n < 0 || addr + n > FLASH_SIZE || n > 56) { status = 1; break; }
        memcpy(b->flash + addr, r + 5, n);
        b->page_written[addr / PAGE] = 1;
        crc = crc16(r + 5, n, 0);
        b->bl_reply[6] = (uint8_t)addr;
        b->bl_reply[7] = (uint8_t)(addr >> 8);
        break;
    case 0xF3: crc = crc16(b->flash + addr / PAGE * PAGE, PAGE, 0); break;
    case 0xF4: b->validated = r[3] == 0xC2 && r[4] == 0x3D; status = !b->validated; break;
    case 0xF5: b->bootloader = 0; b->boot_armed = 0; b->unlocked = 0; return; /* exit: no answer */
    case 0xF6: memcpy(b->bl_reply + 4, "0100", 4); break;
    case 0xF8:
        for (int page = 9; page < FLASH_SIZE / PAGE; page++)
            if (b->page_written[page]) crc = crc16(b->flash + page * PAGE, PAGE, crc);
        break;
    default: status = 1;
    }
    b->bl_reply[0] = 0x82;
    b->bl_reply[1] = 8;
    b->bl_reply[2] = (uint8_t)(cmd - 0x80);
    b->bl_reply[3] = (uint8_t)status;
    if (cmd != 0xF6) { b->bl_reply[4] = (uint8_t)crc; b->bl_reply[5] = (uint8_t)(crc >> 8); }
}

/* ---- test and run control ---- */

void GarriVelBoardPlug(int pid, int plugged)
{
    pthread_mutex_lock(&lock);
    read_plugged_boards();
    board *b = find_board((uint16_t)pid, 1);
    b->plugged = plugged;
    /* Plugging in powers the board up: out of the bootloader, with no reset or transfer going on. */
    if (plugged) b->bootloader = b->boot_armed = b->busy = b->unlocked = b->block_id = 0;
    pthread_mutex_unlock(&lock);
}

/* What a board reports from now on as its chassis type and thermal configuration nibbles. */
void GarriVelBoardSet(int pid, int chassis, int thermal)
{
    pthread_mutex_lock(&lock);
    read_plugged_boards();
    board *b = find_board((uint16_t)pid, 1);
    b->chassis = (uint8_t)chassis;
    b->thermal = (uint8_t)thermal;
    pthread_mutex_unlock(&lock);
}

/* The product IDs of the plugged boards as they show; the WMI stand-in lists them as devices. */
int GarriVelBoardList(uint16_t *pids, int max)
{
    int n = 0;
    pthread_mutex_lock(&lock);
    read_plugged_boards();
    for (int i = 0; i < board_count && n < max; i++)
        if (boards[i].plugged) pids[n++] = shown_pid(&boards[i]);
    pthread_mutex_unlock(&lock);
    return n;
}

/* How many device lists SetupDiGetClassDevsA gave that SetupDiDestroyDeviceInfoList has not freed. */
int GarriVelBoardOpenLists(void) { return shared()->open_lists; }

/* ---- hid.dll ---- */

typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
static const GUID hid_guid = { 0x4D1E55B2, 0xF16F, 0x11CF, { 0x88, 0xCB, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30 } };

uint32_t HidD_GetHidGuid(GUID *guid) { *guid = hid_guid; return 0; }

typedef struct { uint32_t size; uint16_t vendor, product, version; } HIDD_ATTRIBUTES;

int HidD_GetAttributes(void *handle, HIDD_ATTRIBUTES *attributes)
{
    pthread_mutex_lock(&lock);
    board *b = board_of(handle);
    if (b) { attributes->vendor = VID; attributes->product = shown_pid(b); attributes->version = 0x100; }
    pthread_mutex_unlock(&lock);
    return b != NULL;
}

int HidD_SetOutputReport(void *handle, uint8_t *report, int length)
{
    pthread_mutex_lock(&lock);
    board *b = board_of(handle);
    if (b && length >= 9) { log_report(b, "out", report, length); output_report(b, report); }
    pthread_mutex_unlock(&lock);
    return b != NULL && length >= 9;
}

int HidD_GetInputReport(void *handle, uint8_t *report, int length)
{
    pthread_mutex_lock(&lock);
    board *b = board_of(handle);
    if (b) memcpy(report, b->reply, length < 9 ? length : 9);
    pthread_mutex_unlock(&lock);
    return b != NULL;
}

int HidD_GetManufacturerString(int handle, uint8_t *buffer, int length) { (void)handle; (void)buffer; (void)length; return 0; }
uint32_t HidD_GetProductString(void **text) { (void)text; return 0; }

/* ---- setupapi.dll: one interface per plugged board, the index-th plugged one at each call ---- */

void *SetupDiGetClassDevsA(GUID *guid, void *enumerator, void *parent, uint32_t flags)
{
    (void)guid; (void)enumerator; (void)parent; (void)flags;
    pthread_mutex_lock(&lock);
    read_plugged_boards();
    shared()->open_lists++;
    pthread_mutex_unlock(&lock);
    return DEVINFO_HANDLE;
}

typedef struct { uint32_t size; GUID guid; uint32_t flags; intptr_t reserved; } SP_DEVICE_INTERFACE_DATA;

int SetupDiEnumDeviceInterfaces(void *set, void *info, GUID *guid, uint32_t index, SP_DEVICE_INTERFACE_DATA *data)
{
    (void)set; (void)info;
    int found = -1;
    pthread_mutex_lock(&lock);
    for (int i = 0, n = 0; i < board_count && found < 0; i++)
        if (boards[i].plugged && n++ == (int)index) found = i;
    pthread_mutex_unlock(&lock);
    if (found < 0) return 0;
    data->guid = *guid;
    data->flags = 1;
    data->reserved = found + 1;
    return 1;
}

int SetupDiGetDeviceInterfaceDetailW(void *set, SP_DEVICE_INTERFACE_DATA *data, uint8_t *detail, uint32_t size, uint32_t *required, void *info)
{
    (void)set; (void)info;
    pthread_mutex_lock(&lock);
    int i = (int)data->reserved - 1;
    int ok = i >= 0 && i < board_count;
    if (ok) {
        /* The path follows the 4-byte cbSize; Mono marshals the struct's string as UTF-8. */
        snprintf((char *)detail + 4, size > 4 ? size - 4 : 0, "\\\\?\\hid#vid_%04x&pid_%04x#%d#{4d1e55b2-f16f-11cf-88cb-001111000030}",
                 VID, shown_pid(&boards[i]), i);
        if (required) *required = size;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int SetupDiGetDeviceRegistryPropertyA(void) { return 0; }
int SetupDiDestroyDeviceInfoList(void *set)
{
    pthread_mutex_lock(&lock);
    int ok = set == DEVINFO_HANDLE && shared()->open_lists > 0;
    if (ok) shared()->open_lists--;
    pthread_mutex_unlock(&lock);
    return ok;
}

/* ---- kernel32.dll file calls on a board's path ---- */

void *CreateFile(const char *path, uint32_t access, uint32_t share, void *security, uint32_t disposition, uint32_t flags, void *tmpl)
{
    (void)access; (void)share; (void)security; (void)disposition; (void)flags; (void)tmpl;
    const char *p = path ? strcasestr(path, "pid_") : NULL;
    intptr_t handle = -1;
    pthread_mutex_lock(&lock);
    if (p) {
        uint16_t pid = (uint16_t)strtol(p + 4, NULL, 16);
        for (int i = 0; i < board_count; i++)
            if (boards[i].plugged && shown_pid(&boards[i]) == pid) handle = HANDLE_BASE + i;
    }
    pthread_mutex_unlock(&lock);
    return (void *)handle;
}

int CloseHandle(void *handle) { (void)handle; return 1; }

int WriteFile(void *handle, uint8_t *buffer, uint32_t length, uint32_t *written, void *overlapped)
{
    (void)overlapped;
    pthread_mutex_lock(&lock);
    board *b = board_of(handle);
    int ok = b && b->bootloader && length >= 3;
    if (b) log_report(b, "write", buffer, (int)length);
    if (ok) bootloader_command(b, buffer);
    if (written) *written = ok ? length : 0;
    pthread_mutex_unlock(&lock);
    return ok;
}

int ReadFile(void *handle, uint8_t *buffer, uint32_t length, uint32_t *done, void *overlapped)
{
    (void)overlapped;
    pthread_mutex_lock(&lock);
    board *b = board_of(handle);
    if (b) memcpy(buffer, b->bl_reply, length < sizeof b->bl_reply ? length : sizeof b->bl_reply);
    if (done) *done = b ? length : 0;
    pthread_mutex_unlock(&lock);
    return b != NULL;
}

uint32_t GetLastError(void) { return 0; }
uint32_t FormatMessage(uint32_t flags, void *source, uint32_t id, uint32_t language, void **buffer, uint32_t size, void *args)
{
    (void)flags; (void)source; (void)id; (void)language; (void)size; (void)args;
    *buffer = NULL;
    return 0;
}
