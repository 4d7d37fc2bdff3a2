/* Stand-in for the barcode scanner library ITCScan.DLL / itcscan.DLL. Input in STANDIN_DIR:
   - barcodes.txt: the barcodes the scanner will see, a line each: "symbology datatype data";
     a read takes the first line away;
   - scannerdevices.txt: the scanners attached, "portID|friendly name|device type|port name"
     and, optionally, "|port state" (1 disabled, 2 enabled, the default, 3 inoperative,
     4 disconnected) a line each, announced as added when a reader opens with a window (handles
     100, 101, ...); while it is open, a line that goes away is announced as removed, one that
     comes as added, and a new port state as a port-state change.
   After ITCSCAN_WinAsyncRead, while the trigger is on, each barcode is posted as WM_SCANNERDATA
   once the one before it has been fetched; disabling the scanner then discards the barcodes it
   has not delivered and posts WM_SCANNERCANCELED. Settings are kept in scanner.txt (a key a
   setting, prefixed "<device>." after SetActionOnNextDevice), the symbology configuration in
   symbology.txt as "port/Item=value". */
#include "standin.h"
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define WM_SCANNERDATA 0x401
#define WM_SCANNERCANCELED 0x402
#define WM_SCANNERNOTIFY 0x404
#define E_TIMEOUT ((int)0xC1600004)
#define E_BUFFER ((int)0xC104001B)
#define E_NAME ((int)0xC14E0000)
#define SETTINGS "scanner.txt"

int PostMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam);

typedef struct { int handle, port, state; char friendly[64], type[64], name[64]; } device;
typedef struct { int group; device d; } notice;

static struct reader {
    int used, async, trigger, next_device;
    intptr_t hwnd;
    unsigned size;
    int pending, length, symbology, datatype;   /* the barcode posted and not yet fetched */
    unsigned char data[4096];
    int discarded_messages, discarded_bytes;
    device devices[16];                          /* the devices announced and not removed */
    int device_count, next_handle;
    notice notices[32];                          /* posted and not yet fetched */
    int notice_first, notice_count;
} readers[8];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;   /* the devices and notices */

static struct reader *reader_of(intptr_t h) { return h >= 1 && h <= 8 && readers[h - 1].used ? &readers[h - 1] : NULL; }

/* The reader that posts to a window. */
static struct reader *reader_of_window(intptr_t hwnd)
{
    for (int i = 0; hwnd && i < 8; i++)
        if (readers[i].used && readers[i].hwnd == hwnd) return &readers[i];
    return NULL;
}

/* Takes the first barcode of barcodes.txt. */
static int next_barcode(int *symbology, int *datatype, unsigned char *data, int max)
{
    char line[4200];
    int used = 0, n = -1;
    if (!sd_take_line("barcodes.txt", line, sizeof line)) return -1;
    if (sscanf(line, "%d %d %n", symbology, datatype, &used) >= 2) {
        n = (int)strlen(line + used);
        memcpy(data, line + used, n < max ? n : max);
    }
    return n;
}

static int device_of(struct reader *r)
{
    pthread_mutex_lock(&lock);
    int handle = r->device_count ? r->devices[0].handle : 0;
    pthread_mutex_unlock(&lock);
    return handle;
}

static void announce(struct reader *r, int group, const device *d)
{
    if (r->notice_count == 32) return;
    notice *n = &r->notices[r->notice_count++];
    n->group = group;
    n->d = *d;
    PostMessage(r->hwnd, WM_SCANNERNOTIFY, group | d->state << 16, 0);
}

/* Announces what changed in scannerdevices.txt since the reader last looked. */
static void sync_devices(struct reader *r)
{
    device seen[16];
    int count = 0;
    char *text = sd_read("scannerdevices.txt", NULL);
    for (char *line = text; line && *line && count < 16; ) {
        size_t len = strcspn(line, "\n");
        device *d = &seen[count];
        d->state = 2;
        if (sscanf(line, "%d|%63[^|]|%63[^|]|%63[^|\n\r]|%d", &d->port, d->friendly, d->type, d->name, &d->state) >= 4) count++;
        line += len + (line[len] ? 1 : 0);
    }
    free(text);
    pthread_mutex_lock(&lock);
    for (int i = 0; i < r->device_count; ) {
        int k = 0;
        while (k < count && seen[k].port != r->devices[i].port) k++;
        if (k == count) {
            r->devices[i].state = 4;
            announce(r, 2, &r->devices[i]);
            memmove(&r->devices[i], &r->devices[i + 1], (--r->device_count - i) * sizeof(device));
        } else i++;
    }
    for (int k = 0; k < count; k++) {
        int i = 0;
        while (i < r->device_count && r->devices[i].port != seen[k].port) i++;
        if (i == r->device_count && i < 16) {
            seen[k].handle = 100 + r->next_handle++;
            r->devices[r->device_count++] = seen[k];
            announce(r, 1, &seen[k]);
        } else if (i < r->device_count && r->devices[i].state != seen[k].state) {
            r->devices[i].state = seen[k].state;
            announce(r, 3, &r->devices[i]);
        }
    }
    pthread_mutex_unlock(&lock);
}

/* While a reader with a window is open, its devices are watched. */
static int watch_devices(void)
{
    int watching = 0;
    for (int i = 0; i < 8; i++)
        if (readers[i].used && readers[i].hwnd) { watching = 1; sync_devices(&readers[i]); }
    return watching;
}
static sd_worker device_watch = { watch_devices, 100, "scanner-devices" };

/* Posts the next barcode while reading is on and nothing is waiting to be fetched. */
static void post_next(struct reader *r, int h)
{
    if (!r->async || !r->trigger || r->pending) return;
    int n = next_barcode(&r->symbology, &r->datatype, r->data, sizeof r->data);
    if (n < 0) return;
    r->length = n;
    r->pending = 1;
    PostMessage(r->hwnd, WM_SCANNERDATA, (intptr_t)((unsigned)n << 16), device_of(r));
}

/* Key of a setting for the device chosen by SetActionOnNextDevice, which holds for one call. */
static const char *key(struct reader *r, const char *name)
{
    static char k[64];
    if (r && r->next_device) snprintf(k, sizeof k, "%d.%s", r->next_device, name);
    else snprintf(k, sizeof k, "%s", name);
    if (r) r->next_device = 0;
    return k;
}

static int set_int(intptr_t h, const char *name, int value)
{
    struct reader *r = reader_of(h);
    if (!r) return E_NAME;
    sd_seti(SETTINGS, key(r, name), value);
    return 0;
}

static int open_reader(int *h, const char *name, intptr_t hwnd)
{
    if (!name || !*name) return E_NAME;
    for (int i = 0; i < 8; i++)
        if (!readers[i].used) {
            struct reader *r = &readers[i];
            pthread_mutex_lock(&lock);
            memset(r, 0, sizeof *r);
            r->used = 1;
            r->hwnd = hwnd;
            pthread_mutex_unlock(&lock);
            *h = i + 1;
            if (hwnd) { sync_devices(r); sd_worker_start(&device_watch); }
            return 0;
        }
    return (int)0xC1040036;
}

int ITCSCAN_Open2(int *h, const char *name, intptr_t hwnd) { return open_reader(h, name, hwnd); }
int ITCSCAN_Open(int *h, const char *name) { return open_reader(h, name, 0); }

int ITCSCAN_Close(int h)
{
    struct reader *r = reader_of(h);
    if (!r) return E_NAME;
    pthread_mutex_lock(&lock);
    r->used = 0;
    pthread_mutex_unlock(&lock);
    return 0;
}

int ITCSCAN_WinAsyncRead(int h, intptr_t hwnd, unsigned size)
{
    struct reader *r = reader_of(h);
    if (!r) return E_NAME;
    r->async = 1;
    r->hwnd = hwnd;
    r->size = size;
    post_next(r, h);
    return 0;
}

void ITCSCAN_WinStopReading(int h) { struct reader *r = reader_of(h); if (r) r->async = 0; }

int ITCSCAN_OldRead(int h, unsigned char *buffer, unsigned size, unsigned *bytes, int timeout, unsigned *symbology, unsigned *datatype)
{
    unsigned char data[4096];
    int sym, type;
    if (!reader_of(h)) return E_NAME;
    int n = next_barcode(&sym, &type, data, sizeof data);
    if (n < 0) return E_TIMEOUT;
    if ((unsigned)n > size) return E_BUFFER;
    memcpy(buffer, data, n);
    *bytes = n; *symbology = sym; *datatype = type;
    return 0;
}

int ITCSCAN_SetTriggerScanner(int h, int on)
{
    struct reader *r = reader_of(h);
    if (!r) return E_NAME;
    r->trigger = on;
    set_int(h, "Trigger", on);
    post_next(r, h);
    return 0;
}

/* Disabling the scanner cancels the read: what it has not delivered is discarded. */
int ITCSCAN_SetScannerEnable(int h, int on)
{
    struct reader *r = reader_of(h);
    if (!r) return E_NAME;
    if (!on && r->async) {
        int messages = 0, bytes = 0, sym, type, n;
        unsigned char data[4096];
        while ((n = next_barcode(&sym, &type, data, sizeof data)) >= 0) { messages++; bytes += n; }
        if (messages) {
            r->discarded_messages += messages;
            r->discarded_bytes += bytes;
            PostMessage(r->hwnd, WM_SCANNERCANCELED, (r->discarded_bytes & 0xFFFF) << 16 | (r->discarded_messages & 0xFFFF), 0);
        }
    }
    return set_int(h, "Enable", on);
}

int ITCSCAN_GetScannerEnable(int h, int *on)
{
    struct reader *r = reader_of(h);
    if (!r) return E_NAME;
    *on = sd_geti(SETTINGS, key(r, "Enable"), 1);
    return 0;
}

int ITCSCAN_SetScannerFilterGrid(int h, const char *grid)
{
    struct reader *r = reader_of(h);
    if (!r) return E_NAME;
    if (!grid) return -5;
    sd_set(SETTINGS, key(r, "FilterGrid"), grid);
    return 0;
}

int ITCSCAN_GetScannerFilterGrid(int h, char *grid, int *length)
{
    struct reader *r = reader_of(h);
    char value[1024] = "";
    if (!r) return E_NAME;
    sd_get(SETTINGS, key(r, "FilterGrid"), value, sizeof value);
    if ((int)strlen(value) >= *length) { *length = (int)strlen(value) + 1; return E_BUFFER; }
    strcpy(grid, value);
    *length = (int)strlen(value);
    return 0;
}

int ITCSCAN_SetAttribute(int h, int attribute, const unsigned char *data, int size)
{
    char name[32];
    snprintf(name, sizeof name, "Attribute%d", attribute);
    return size >= 1 ? set_int(h, name, data[0]) : -10;
}

int ITCSCAN_SetDataLED(int h, int on) { return set_int(h, "DataLED", on); }
int ITCSCAN_SetReadLED(int h, int on) { return set_int(h, "ReadLED", on); }
void ITCSCAN_SetContinuousReadFlag(int h, int on) { set_int(h, "ContinuousRead", on); }
void ITCSCAN_SetAutoReadFlag(int h, int on) { set_int(h, "AutoRead", on); }
void ITCSCAN_SetWaitEvent(int h) { set_int(h, "WaitEvent", 1); }

int ITCSCAN_SetActionOnNextDevice(int h, int device)
{
    struct reader *r = reader_of(h);
    if (!r) return E_NAME;
    r->next_device = device;
    return 0;
}

/* The barcode posted last to the window; fetching it lets the next one be posted. */
void GetScannedDataValues2(intptr_t hwnd, int *bytes, int *symbology, int *datatype, unsigned char *buffer, int *device)
{
    struct reader *r = reader_of_window(hwnd);
    *bytes = 0; *symbology = 0; *datatype = 0; *device = 0;
    if (!r || !r->pending) return;
    int n = (unsigned)r->length > r->size ? (int)r->size : r->length;
    memcpy(buffer, r->data, n);
    *bytes = n; *symbology = r->symbology; *datatype = r->datatype; *device = device_of(r);
    r->pending = 0;
    post_next(r, (int)(r - readers) + 1);
}

void GetCanceledDataValues(int h, int *bytes, int *messages)
{
    struct reader *r = reader_of(h);
    *bytes = r ? r->discarded_bytes : 0;
    *messages = r ? r->discarded_messages : 0;
}

/* The oldest notice posted and not yet fetched. */
void GetNotificationValues(intptr_t h, int *group, int *state, int *device, int *port, char *friendly, char *type, char *name)
{
    pthread_mutex_lock(&lock);
    struct reader *r = reader_of(h);
    *group = 0; *state = 0; *device = 0; *port = 0;
    friendly[0] = type[0] = name[0] = 0;
    if (r && r->notice_first < r->notice_count) {
        notice *n = &r->notices[r->notice_first++];
        *group = n->group; *state = n->d.state; *device = n->d.handle; *port = n->d.port;
        strcpy(friendly, n->d.friendly); strcpy(type, n->d.type); strcpy(name, n->d.name);
        if (r->notice_first == r->notice_count) r->notice_first = r->notice_count = 0;
    }
    pthread_mutex_unlock(&lock);
}

/* itcscan.DLL: the symbology configuration, UTF-16. */
static void config_key(const uint16_t *port, const char *item, char *out, size_t n)
{
    char p[64];
    u16_to_utf8(port, p, sizeof p);
    snprintf(out, n, "%s/%s", *p ? p : "default", item);
}

int ITCSCAN_SetBarcodeConfiguration(const uint16_t *port, const uint16_t *config)
{
    char text[512], k[640];
    u16_to_utf8(config, text, sizeof text);
    char *eq = strchr(text, '=');
    if (!eq || eq == text) return -10;
    *eq = 0;
    config_key(port, text, k, sizeof k);
    return sd_set("symbology.txt", k, eq + 1) ? 0 : -5;
}

int ITCSCAN_GetBarcodeConfiguration(const uint16_t *port, const uint16_t *item, uint16_t *value, int length)
{
    char name[256], k[320], v[512] = "";
    u16_to_utf8(item, name, sizeof name);
    config_key(port, name, k, sizeof k);
    sd_get("symbology.txt", k, v, sizeof v);
    utf8_to_u16(v, value, length);
    return 0;
}

/* Applies the "Item=value" lines of a file to the default scanner. */
int ITCSCAN_SetBarcodeConfigurationFromFile(const uint16_t *file)
{
    char name[512], path[512];
    u16_to_utf8(file, name, sizeof name);
    sd_unixpath(name, path, sizeof path);
    char *text = sd_read(path[0] == '/' ? path : name, NULL);
    if (!text) return -5;
    for (char *line = strtok(text, "\r\n"); line; line = strtok(NULL, "\r\n")) {
        char *eq = strchr(line, '='), k[600];
        if (!eq) continue;
        *eq = 0;
        snprintf(k, sizeof k, "default/%s", line);
        sd_set("symbology.txt", k, eq + 1);
    }
    free(text);
    return 0;
}

void ITCSCAN_SetDataMapperLog(int on) { sd_set(SETTINGS, "DataMapperLog", on ? "1" : "0"); }
