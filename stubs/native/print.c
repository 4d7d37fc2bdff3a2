/* Stand-in for the Windows CE file and serial-port functions of coredll.dll, and for the line
   printer driver's LinePrtDll.dll (NPCP). A port "COM1:" is the file COM1 in STANDIN_DIR, which
   must exist; "LPT9:" exists once the NPCP driver is registered on such a port, and what is
   written to it lands in the file LPT9, unless the pending Error says that the frame was not
   acknowledged (bit 0x1000). Serial settings belong to the open handle. Other names are files
   (backslashes as slashes). The printer's state is printer.txt in STANDIN_DIR, each key reported once: Error (the next NPCP error code), Status (the
   buffer state nibble, 0 = empty) and DevErrors (device error bits). */
#include "standin.h"
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_WRITE_FAULT 29
#define ERROR_INVALID_PARAMETER 87
#define IOCTL_NPCP_ERROR 0x001B100C
#define IOCTL_NPCP_IOCTL 0x001B1014
#define MAX_HANDLES 1024
#define FRAME_NOT_ACKED 0x1000

static int lpt_registered, lpt_handle = -1;
static unsigned char comm_state[MAX_HANDLES][28], comm_timeouts[MAX_HANDLES][20];

static int fail(int error) { errno = error; return 0; }
/* A port (COM1) is the file of that name in STANDIN_DIR, which must exist. */
static int port_file(const char *port, char *path, size_t n) { return sd_path(port, path, n) && access(path, F_OK) == 0; }
static int valid(int h) { return h >= 0 && h < MAX_HANDLES && fcntl(h, F_GETFD) != -1; }

int CreateFile(const uint16_t *name, unsigned desired, int share, int security, int disposition, int flags, int templ)
{
    char device[512], path[1024];
    u16_to_utf8(name, device, sizeof device);
    size_t len = strlen(device);
    int fd;
    if (len && device[len - 1] == ':') {
        device[len - 1] = 0;
        int lpt9 = strcmp(device, "LPT9") == 0;
        if (lpt9 ? !lpt_registered || !sd_path(device, path, sizeof path) : !port_file(device, path, sizeof path)) {
            errno = ERROR_FILE_NOT_FOUND;
            return -1;
        }
        fd = open(path, O_RDWR | O_CREAT | O_APPEND, 0644);
    } else {
        sd_unixpath(device, path, sizeof path);
        fd = open(path, O_RDWR | (disposition == 3 ? 0 : O_CREAT), 0644);
    }
    if (fd < 0 || fd >= MAX_HANDLES) { errno = ERROR_FILE_NOT_FOUND; return -1; }
    memset(comm_state[fd], 0, sizeof comm_state[fd]);
    memset(comm_timeouts[fd], 0, sizeof comm_timeouts[fd]);
    if (strcmp(device, "LPT9") == 0) lpt_handle = fd;
    return fd;
}

int WriteFile(int h, const unsigned char *buffer, int count, int *written, int overlapped)
{
    if (!valid(h)) return fail(ERROR_INVALID_HANDLE);
    if (h == lpt_handle && (sd_geti("printer.txt", "Error", 0) & FRAME_NOT_ACKED)) { *written = 0; return fail(ERROR_WRITE_FAULT); }
    ssize_t n = write(h, buffer, count);
    *written = n < 0 ? 0 : (int)n;
    return n == count ? 1 : fail(ERROR_INVALID_HANDLE);
}

int ReadFile(int h, unsigned char *buffer, int count, int *got, int overlapped)
{
    if (!valid(h)) return fail(ERROR_INVALID_HANDLE);
    ssize_t n = read(h, buffer, count);
    *got = n < 0 ? 0 : (int)n;
    return n >= 0 ? 1 : fail(ERROR_INVALID_HANDLE);
}

int CloseHandle(int h)
{
    if (!valid(h)) return fail(ERROR_INVALID_HANDLE);
    if (h == lpt_handle) lpt_handle = -1;
    close(h);
    return 1;
}

/* Takes a key of printer.txt once: it is removed after it is read. */
static int take(const char *key)
{
    int value = sd_geti("printer.txt", key, 0);
    sd_set("printer.txt", key, NULL);
    return value;
}

int DeviceIoControl(int h, int code, const uint16_t *in, int in_size, int *out, int out_size, int *returned, void *overlapped)
{
    if (!valid(h)) return fail(ERROR_INVALID_HANDLE);
    if (code != IOCTL_NPCP_ERROR || out_size < 4) return fail(ERROR_INVALID_PARAMETER);
    *out = take("Error");
    *returned = 4;
    return 1;
}

int SetCommState(int h, const void *dcb) { if (!valid(h)) return fail(ERROR_INVALID_HANDLE); memcpy(comm_state[h], dcb, 28); return 1; }
int GetCommState(int h, void *dcb) { if (!valid(h)) return fail(ERROR_INVALID_HANDLE); memcpy(dcb, comm_state[h], 28); return 1; }
int SetCommTimeouts(int h, const void *t) { if (!valid(h)) return fail(ERROR_INVALID_HANDLE); memcpy(comm_timeouts[h], t, 20); return 1; }
int GetCommTimeouts(int h, void *t) { if (!valid(h)) return fail(ERROR_INVALID_HANDLE); memcpy(t, comm_timeouts[h], 20); return 1; }
int EscapeCommFunction(int h, int function) { return valid(h) && function >= 1 && function <= 9 ? 1 : fail(ERROR_INVALID_PARAMETER); }

int DeregisterDevice(int device)
{
    if (device != 9 || !lpt_registered) return fail(ERROR_INVALID_HANDLE);
    lpt_registered = 0;
    return 1;
}

/* LinePrtDll.dll: registers the NPCP driver (a file that must exist) as LPT<index>, over the
   port named by the 6 one-byte characters of info ("COMn:"), which must exist as a port does. */
int RegisterDevice_Interop(const char *type, int index, const char *module, const char *info)
{
    char path[1024], port[8], port_path[1024];
    sd_unixpath(module, path, sizeof path);
    snprintf(port, sizeof port, "%.*s", (int)strcspn(info, ":"), info);
    if (strcmp(type, "LPT") != 0 || index != 9 || access(path, F_OK) != 0 || strncmp(port, "COM", 3) != 0 ||
        !port_file(port, port_path, sizeof port_path)) { errno = ERROR_FILE_NOT_FOUND; return 0; }
    lpt_registered = 1;
    return 9;
}

int NpcpDevIOCBind(int h) { return valid(h) ? 0 : -1; }
int NpcpCancel(int h) { return valid(h) ? 0 : -1; }

/* The printer's 12-byte status response: Response, Status, Errors, ... */
int DeviceIoControl_Interop(int h, int code, const unsigned char *in, int in_size, unsigned char *out, int out_size, int *returned, void *overlapped)
{
    if (!valid(h) || code != IOCTL_NPCP_IOCTL || out_size < 12) return 0;
    memset(out, 0, 12);
    out[0] = in[0];
    out[1] = (unsigned char)(take("Status") & 0xF);
    out[2] = (unsigned char)take("DevErrors");
    *returned = 12;
    return 1;
}
