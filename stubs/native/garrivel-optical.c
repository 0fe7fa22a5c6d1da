/*
 * Stand-in for the optical filter driver \\.\AWOPFilterDriver and the kernel32.dll calls that
 * reach it (CreateFile, DeviceIoControl, CancelIoEx, GetOverlappedResult, CloseHandle) from GarriVel.ThermalControls.OpticalDriver's
 * OpticalFilterDriver. Built into libgarrivel-optical.so (stubs/Stubs.csproj) and mapped in place
 * of kernel32.dll by the dllmap of GarriVel.ThermalControls.OpticalDriver.dll.config.
 *
 * The driver holds one attached eject request and one attached load request: an ATTACH ioctl
 * answers ERROR_IO_PENDING and keeps the overlapped event, which the stand-in signals when the
 * request comes. An eject request is given by creating the file named by GARRIVEL_OPTICAL_EJECT
 * (default /tmp/garrivel-optical.eject); the stand-in removes it and completes the attached eject.
 * The critical timeout is kept. Each ioctl received is appended to the board stand-in's log
 * (GARRIVEL_BOARD_LOG, default /tmp/garrivel-board.log) as "optical <request>", so a run shows
 * the eject before the door command the program sends to the board.
 *
 * The overlapped event is a Mono wait handle: it is signalled through Mono's embedding API
 * (System.Threading.NativeEventCalls.SetEvent_internal), from a thread attached to the runtime.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define DRIVER_HANDLE ((void *)0x5A0)
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_FUNCTION 1
#define ERROR_IO_PENDING 997
#define ERROR_NOT_FOUND 1168

enum { ATTACH_EJECT = 0x0FBC6008, ATTACH_LOAD = 0x0FBC600C, GO_EJECT = 0x0FBC6010, GO_LOAD = 0x0FBC6014,
       SET_TIMEOUT = 0x0FBCA018, GET_TIMEOUT = 0x0FBC601C };

/* NativeOverlapped as the managed code lays it out. */
typedef struct { intptr_t internal_low, internal_high; int32_t offset_low, offset_high; void *event; } OVERLAPPED;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static void *eject_event, *load_event;
static int64_t critical_timeout;
static int opened, watching;

static void log_request(const char *what)
{
    const char *path = getenv("GARRIVEL_BOARD_LOG");
    FILE *f = fopen(path && *path ? path : "/tmp/garrivel-board.log", "a");
    if (!f) return;
    fprintf(f, "optical %s\n", what);
    fclose(f);
}

/* Sets a Mono wait handle from this (foreign) thread. */
static void set_event(void *handle)
{
    void *(*get_root_domain)(void) = dlsym(RTLD_DEFAULT, "mono_get_root_domain");
    void *(*thread_attach)(void *) = dlsym(RTLD_DEFAULT, "mono_thread_attach");
    void (*thread_detach)(void *) = dlsym(RTLD_DEFAULT, "mono_thread_detach");
    void *(*get_corlib)(void) = dlsym(RTLD_DEFAULT, "mono_get_corlib");
    void *(*class_from_name)(void *, const char *, const char *) = dlsym(RTLD_DEFAULT, "mono_class_from_name");
    void *(*method_from_name)(void *, const char *, int) = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
    void *(*runtime_invoke)(void *, void *, void **, void **) = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
    if (!get_root_domain || !thread_attach || !thread_detach || !get_corlib || !class_from_name || !method_from_name || !runtime_invoke) return;
    void *thread = thread_attach(get_root_domain());
    void *klass = class_from_name(get_corlib(), "System.Threading", "NativeEventCalls");
    void *method = klass ? method_from_name(klass, "SetEvent_internal", 1) : NULL;
    void *args[] = { &handle }, *exception = NULL;
    if (method) runtime_invoke(method, NULL, args, &exception);
    thread_detach(thread);
}

/* Waits for eject requests while the driver is open. */
static void *watch_requests(void *unused)
{
    (void)unused;
    const char *v = getenv("GARRIVEL_OPTICAL_EJECT");
    const char *path = v && *v ? v : "/tmp/garrivel-optical.eject";
    for (;;) {
        usleep(100000);
        void *event = NULL;
        pthread_mutex_lock(&lock);
        if (!opened) { watching = 0; pthread_mutex_unlock(&lock); return NULL; }
        if (eject_event && access(path, F_OK) == 0) {
            unlink(path);
            event = eject_event;
            eject_event = NULL;
            log_request("eject requested");
        }
        pthread_mutex_unlock(&lock);
        if (event) set_event(event);
    }
}

void *CreateFile(const char *path, uint32_t access_, uint32_t share, void *security, uint32_t disposition, uint32_t flags, void *tmpl)
{
    (void)access_; (void)share; (void)security; (void)disposition; (void)flags; (void)tmpl;
    if (!path || !strstr(path, "AWOPFilterDriver")) { errno = ERROR_FILE_NOT_FOUND; return (void *)-1; }
    pthread_mutex_lock(&lock);
    opened = 1;
    if (!watching) {
        pthread_t thread;
        watching = pthread_create(&thread, NULL, watch_requests, NULL) == 0;
        if (watching) pthread_detach(thread);
    }
    pthread_mutex_unlock(&lock);
    return DRIVER_HANDLE;
}

int CloseHandle(void *handle)
{
    pthread_mutex_lock(&lock);
    if (handle == DRIVER_HANDLE) { opened = 0; eject_event = load_event = NULL; }
    pthread_mutex_unlock(&lock);
    return 1;
}

/* Both managed overloads land here: the timeout one passes int64 buffers and no overlapped. */
int DeviceIoControl(void *device, uint32_t code, void *in, int in_size, void *out, int out_size, void *returned, OVERLAPPED *overlapped)
{
    int ok = 1;
    pthread_mutex_lock(&lock);
    if (device != DRIVER_HANDLE || !opened) { errno = ERROR_INVALID_FUNCTION; ok = 0; }
    else switch (code) {
    case ATTACH_EJECT: eject_event = overlapped->event; log_request("attach eject"); errno = ERROR_IO_PENDING; ok = 0; break;
    case ATTACH_LOAD: load_event = overlapped->event; errno = ERROR_IO_PENDING; ok = 0; break;
    case GO_EJECT: log_request("go eject"); break;
    case GO_LOAD: log_request("go load"); break;
    case SET_TIMEOUT: if (in && in_size >= 8) critical_timeout = *(int64_t *)in; break;
    case GET_TIMEOUT: if (out && out_size >= 8) *(int64_t *)out = critical_timeout; if (returned) *(int *)returned = 8; break;
    default: errno = ERROR_INVALID_FUNCTION; ok = 0;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

/* Cancels the attached request that waits on this overlapped: its event is no longer signalled. */
int CancelIoEx(void *device, OVERLAPPED *overlapped)
{
    int found = 0;
    pthread_mutex_lock(&lock);
    if (device == DRIVER_HANDLE && overlapped && overlapped->event) {
        if (eject_event == overlapped->event) { eject_event = NULL; found = 1; }
        if (load_event == overlapped->event) { load_event = NULL; found = 1; }
    }
    pthread_mutex_unlock(&lock);
    if (!found) errno = ERROR_NOT_FOUND;
    return found;
}

/* A request here ends once signalled or cancelled and moves no data, so the wait is already over. */
int GetOverlappedResult(void *device, OVERLAPPED *overlapped, int *transferred, int wait)
{
    (void)device; (void)overlapped; (void)wait;
    if (transferred) *transferred = 0;
    return 1;
}
