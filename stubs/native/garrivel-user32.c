/* Stand-in for user32.dll: the raw-input, keyboard-layout and SendInput functions the keypad
   controller calls (Win32InputAPI), for machines without Windows. Built into
   libgarrivel-user32.so (stubs/Stubs.csproj) and mapped in place of user32.dll by the dllmap of
   Win32InputAPI.dll.config.
   - RegisterRawInputDevices succeeds and remembers the window that asked for keyboard input.
   - StubKeyboardInput takes a keyboard report, as the keypad would send it, and returns the handle
     that GetRawInputData then reads it back from.
   - VkKeyScanExW answers for the US layout; SendInput writes each played key to the log
     (GARRIVEL_USER32_LOG, default /tmp/garrivel-user32.log). */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { uint32_t type, size; void *device, *wparam; } RAWINPUTHEADER;
typedef struct { uint16_t make, flags, reserved, vkey; uint32_t message, extra; } RAWKEYBOARD;
typedef struct { RAWINPUTHEADER header; RAWKEYBOARD keyboard; } RAWINPUT;
typedef struct { uint16_t page, usage; uint32_t flags; void *target; } RAWINPUTDEVICE;
typedef struct { uint16_t vk, scan; uint32_t flags, time; void *extra; } KEYBDINPUT;
typedef struct { int32_t dx, dy; uint32_t data, flags, time; void *extra; } MOUSEINPUT;
typedef struct { uint32_t type; union { MOUSEINPUT mi; KEYBDINPUT ki; } u; } INPUT;

static void *keyboard_target;

static void log_line(const char *format, ...)
{
    const char *path = getenv("GARRIVEL_USER32_LOG");
    FILE *log = fopen(path && *path ? path : "/tmp/garrivel-user32.log", "a");
    if (!log) return;
    va_list args;
    va_start(args, format);
    vfprintf(log, format, args);
    va_end(args);
    fputc('\n', log);
    fclose(log);
}

int RegisterRawInputDevices(RAWINPUTDEVICE *devices, uint32_t count, uint32_t size)
{
    if (size != sizeof(RAWINPUTDEVICE)) return 0;
    for (uint32_t i = 0; i < count; i++) {
        if (devices[i].page == 1 && devices[i].usage == 6)
            keyboard_target = (devices[i].flags & 1) ? NULL : devices[i].target;
        log_line("RegisterRawInputDevices page=%u usage=%u flags=0x%X", devices[i].page, devices[i].usage, devices[i].flags);
    }
    return 1;
}

/* The keypad's side: one keyboard report, returned as the HRAWINPUT of its WM_INPUT message. */
void *StubKeyboardInput(uint16_t make, uint16_t flags, uint16_t vkey, uint32_t message)
{
    RAWINPUT *input = calloc(1, sizeof(RAWINPUT));
    input->header.type = 1;
    input->header.size = sizeof(RAWINPUT);
    input->keyboard = (RAWKEYBOARD){ make, flags, 0, vkey, message, 0 };
    return input;
}

uint32_t GetRawInputData(void *handle, uint32_t command, void *data, uint32_t *size, uint32_t header_size)
{
    uint32_t needed = command == 0x10000005 ? sizeof(RAWINPUTHEADER) : sizeof(RAWINPUT);
    if (!handle || header_size != sizeof(RAWINPUTHEADER)) return (uint32_t)-1;
    if (!data) { *size = needed; return 0; }
    if (*size < needed) return (uint32_t)-1;
    memcpy(data, handle, needed);
    return needed;
}

void *GetKeyboardLayout(uint32_t thread) { return (void *)(intptr_t)0x04090409; }

/* US layout: low byte the virtual key, high byte 1 for Shift. */
int16_t VkKeyScanExW(uint16_t ch, void *layout)
{
    static const char plain[] = ";=,-./`[\\]'", shifted[] = ":+<_>?~{|}\"", digits_shifted[] = ")!@#$%^&*(";
    static const uint8_t oem[] = { 0xBA, 0xBB, 0xBC, 0xBD, 0xBE, 0xBF, 0xC0, 0xDB, 0xDC, 0xDD, 0xDE };
    const char *at;
    if (ch >= 'a' && ch <= 'z') return ch - 'a' + 'A';
    if (ch >= 'A' && ch <= 'Z') return 0x100 | ch;
    if (ch >= '0' && ch <= '9') return ch;
    if (ch == ' ' || ch == '\r' || ch == '\t' || ch == '\b') return ch;
    if (ch == '\n') return 0x0D;
    if (ch == 0 || ch > 127) return -1;
    if ((at = strchr(digits_shifted, ch))) return 0x100 | ('0' + (at - digits_shifted));
    if ((at = strchr(plain, ch))) return oem[at - plain];
    if ((at = strchr(shifted, ch))) return 0x100 | oem[at - shifted];
    return -1;
}

uint32_t SendInput(uint32_t count, INPUT *inputs, int size)
{
    if (size != sizeof(INPUT)) return 0;
    for (uint32_t i = 0; i < count; i++) {
        KEYBDINPUT *key = &inputs[i].u.ki;
        if (inputs[i].type != 1) continue;
        log_line("SendInput vk=0x%02X scan=0x%04X %s%s%s", key->vk, key->scan, (key->flags & 2) ? "up" : "down",
                 (key->flags & 1) ? " extended" : "", (key->flags & 4) ? " unicode" : "");
    }
    return count;
}
