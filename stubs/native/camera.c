/* Stand-in for the camera library ITCCamera.dll. Input in STANDIN_DIR:
   - frame.bmp: what the camera sees (a 24- or 32-bit BMP), read anew for every frame;
   - camera.txt: "Resolutions=id:WxH,..." (the formats it can take), "Scenes=name,...",
     "Feature<id>=available,min,max,current,step,default,auto,supportsauto"; what is set on the
     camera is kept there too.
   While streaming it posts a new-image message per frame once the frame before it was taken
   (and the frame size, as WM_FULLSCREEN, when it changes),
   and, with motion detection on, compares each frame with the one before on a 10x10 grid and
   posts the motion message. Snapshots and circular captures are written as JPEG (libjpeg) or
   BMP; each snapshot's message carries its number as wParam, by which GetSnapshotValues, called
   while the message is handled, names its file. */
#include "standin.h"
#include <dirent.h>
#include <stdio.h>
#include <jpeglib.h>
#include <pthread.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define SETTINGS "camera.txt"
#define WM_FULLSCREEN 6498
#define WM_NEWIMG 6499
#define WM_SNAPOK 6500
#define WM_MOTIONOK 6501
#define GRID 10

int PostMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam);
intptr_t standin_delivering(void);

typedef struct { int w, h; unsigned char *bgr; } frame;   /* top-down rows of w*3 bytes */

static intptr_t window;
static volatile int running, streaming, frame_taken = 1;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static frame current, previous;
static int viewfinder, posted_w, posted_h;
static volatile int update_interval = 50;
static char snapshot_names[16][260];   /* by the number each snapshot's message carries */
static unsigned snapshots;
static struct { int enabled, frames; double grid, low, high, conn; } motion;
static struct { int on, pool, interval, count, next; long last; long long newest, *times; frame *frames; char dir[260], file[128]; int padding, type, quality; } ring;


static int read_frame(frame *f)
{
    size_t len;
    unsigned char *d = (unsigned char *)sd_read("frame.bmp", &len);
    if (!d || len < 54 || d[0] != 'B' || d[1] != 'M') { free(d); return 0; }
    int offset = d[10] | d[11] << 8 | d[12] << 16 | d[13] << 24;
    int w = d[18] | d[19] << 8 | d[20] << 16 | d[21] << 24;
    int h = d[22] | d[23] << 8 | d[24] << 16 | d[25] << 24;
    int bpp = d[28] | d[29] << 8, bytes = bpp / 8, top_down = h < 0;
    if (top_down) h = -h;
    int stride = (w * bytes + 3) & ~3;
    if ((bpp != 24 && bpp != 32) || w <= 0 || w >= 8192 || h >= 8192 || (size_t)offset + (size_t)stride * h > len) { free(d); return 0; }
    f->w = w; f->h = h;
    f->bgr = realloc(f->bgr, w * h * 3);
    for (int y = 0; y < h; y++) {
        unsigned char *row = d + offset + (size_t)stride * (top_down ? y : h - 1 - y);
        for (int x = 0; x < w; x++) memcpy(f->bgr + (y * w + x) * 3, row + x * bytes, 3);
    }
    free(d);
    return 1;
}

static void copy_frame(frame *to, const frame *from)
{
    to->w = from->w; to->h = from->h;
    to->bgr = realloc(to->bgr, from->w * from->h * 3);
    memcpy(to->bgr, from->bgr, from->w * from->h * 3);
}

static int write_image(const char *path, const frame *f, int type, int quality)
{
    FILE *out = fopen(path, "wb");
    if (!out) return 0;
    if (type == 1) {   /* BMP */
        int stride = (f->w * 3 + 3) & ~3, size = 54 + stride * f->h;
        unsigned char header[54] = { 'B', 'M' }, pad[3] = { 0 };
        header[2] = size; header[3] = size >> 8; header[4] = size >> 16; header[5] = size >> 24;
        header[10] = 54; header[14] = 40;
        header[18] = f->w; header[19] = f->w >> 8; header[22] = f->h; header[23] = f->h >> 8;
        header[26] = 1; header[28] = 24;
        fwrite(header, 1, 54, out);
        for (int y = f->h - 1; y >= 0; y--) {
            fwrite(f->bgr + y * f->w * 3, 1, f->w * 3, out);
            fwrite(pad, 1, stride - f->w * 3, out);
        }
    } else {           /* JPG */
        struct jpeg_compress_struct c;
        struct jpeg_error_mgr error;
        c.err = jpeg_std_error(&error);
        jpeg_create_compress(&c);
        jpeg_stdio_dest(&c, out);
        c.image_width = f->w; c.image_height = f->h; c.input_components = 3; c.in_color_space = JCS_EXT_BGR;
        jpeg_set_defaults(&c);
        jpeg_set_quality(&c, quality, TRUE);
        jpeg_start_compress(&c, TRUE);
        for (int y = 0; y < f->h; y++) {
            JSAMPROW row = f->bgr + y * f->w * 3;
            jpeg_write_scanlines(&c, &row, 1);
        }
        jpeg_finish_compress(&c);
        jpeg_destroy_compress(&c);
    }
    fclose(out);
    return 1;
}

static long long wall_ms(void) { struct timespec t; clock_gettime(CLOCK_REALTIME, &t); return t.tv_sec * 1000LL + t.tv_nsec / 1000000; }

/* dir (a CE path) + "\" + file + padding + extension, as the device names it; path is where it
   lands here. The DateTime padding is the picture's time, ms its milliseconds since 1970. */
static void file_name(const char *dir, const char *file, int padding, int type, int counter, long long ms, char *name, char *path)
{
    char pad[32] = "";
    if (padding == 1) snprintf(pad, sizeof pad, "%04d", counter);
    else if (padding == 2) {
        time_t t = ms / 1000;
        size_t n = strftime(pad, sizeof pad, "%Y%m%d%H%M%S", localtime(&t));
        snprintf(pad + n, sizeof pad - n, "%03d", (int)(ms % 1000));
    }
    snprintf(name, 260, "%s\\%s%s.%s", dir, file, pad, type == 1 ? "bmp" : "jpg");
    sd_unixpath(name, path, 260);
}

static int directory_exists(const char *dir)
{
    char path[512];
    struct stat st;
    sd_unixpath(*dir ? dir : "\\", path, sizeof path);
    return stat(path, &st) == 0 && S_ISDIR(st.st_mode);
}

/* Percent of grid cells whose mean brightness changed by more than motion.grid percent. */
static int changed_cells(const frame *a, const frame *b)
{
    if (a->w != b->w || a->h != b->h || a->w < GRID || a->h < GRID) return 0;
    int changed = 0;
    for (int gy = 0; gy < GRID; gy++)
        for (int gx = 0; gx < GRID; gx++) {
            double sa = 0, sb = 0;
            int n = 0;
            for (int y = gy * a->h / GRID; y < (gy + 1) * a->h / GRID; y++)
                for (int x = gx * a->w / GRID; x < (gx + 1) * a->w / GRID; x++, n++)
                    for (int c = 0; c < 3; c++) { sa += a->bgr[(y * a->w + x) * 3 + c]; sb += b->bgr[(y * a->w + x) * 3 + c]; }
            if (n && (sa > sb ? sa - sb : sb - sa) / (n * 3 * 255.0) * 100 > motion.grid) changed++;
        }
    return changed * 100 / (GRID * GRID);
}

static long now_ms(void) { struct timespec t; clock_gettime(CLOCK_MONOTONIC, &t); return t.tv_sec * 1000 + t.tv_nsec / 1000000; }

static void *camera_thread(void *unused)
{
    while (running) {
        int interval = update_interval;
        pthread_mutex_lock(&lock);
        if (streaming && frame_taken && read_frame(&current)) {
            int changed = previous.bgr ? changed_cells(&previous, &current) : 0;
            copy_frame(&previous, &current);
            if (ring.on && now_ms() - ring.last >= ring.interval) {
                copy_frame(&ring.frames[ring.next], &current);
                long long t = wall_ms();   /* each kept frame has a time, and so a name, of its own */
                ring.times[ring.next] = ring.newest = t > ring.newest ? t : ring.newest + 1;
                ring.next = (ring.next + 1) % ring.pool;
                if (ring.count < ring.pool) ring.count++;
                ring.last = now_ms();
            }
            frame_taken = 0;
            if (current.w != posted_w || current.h != posted_h) {
                posted_w = current.w; posted_h = current.h;
                PostMessage(window, WM_FULLSCREEN, current.w, current.h);
            }
            PostMessage(window, WM_NEWIMG, 1, (intptr_t)current.w << 18 | current.h << 4 | 3);
            if (motion.enabled && changed >= motion.low && changed <= motion.high && changed >= motion.conn)
                PostMessage(window, WM_MOTIONOK, changed, changed);
        }
        pthread_mutex_unlock(&lock);
        usleep((interval > 0 ? interval : 1) * 1000);
    }
    return NULL;
}

int CameraInit(intptr_t hwnd, int resolution, int snapshot_preset, unsigned w, unsigned h)
{
    pthread_t thread;
    if (running) return -1;
    window = hwnd;
    viewfinder = resolution;
    posted_w = posted_h = 0;
    update_interval = 50;
    free(previous.bgr);
    previous.bgr = NULL;
    running = 1;
    pthread_create(&thread, NULL, camera_thread, NULL);
    pthread_detach(thread);
    return 0;
}

int CameraDeinit(void) { running = 0; streaming = 0; window = 0; return 0; }

void GetBits(unsigned char *bits, int w, int h, int bpp, int stride)
{
    pthread_mutex_lock(&lock);
    for (int y = 0; y < h && y < current.h; y++)
        memcpy(bits + (size_t)y * stride, current.bgr + (size_t)y * current.w * 3, 3 * (w < current.w ? w : current.w));
    pthread_mutex_unlock(&lock);
}

void SignalImageReady(intptr_t token) { frame_taken = 1; }
void SetStreaming(int on) { streaming = on; frame_taken = 1; }
int GetStreaming(void) { return streaming; }

void RequestSnapshot(int preset, int format, const char *dir, const char *file, int padding, int type, int quality)
{
    char path[260];
    int status = 0;
    unsigned number = 0;
    pthread_mutex_lock(&lock);
    if (!streaming || !current.bgr) status = -25;
    else if (!directory_exists(dir)) status = -31;
    else {
        int counter = sd_geti(SETTINGS, "SnapshotCounter", 0) + 1;
        sd_seti(SETTINGS, "SnapshotCounter", counter);
        number = ++snapshots;
        file_name(dir, file, padding, type, counter, wall_ms(), snapshot_names[number % 16], path);
        if (!write_image(path, &current, type, quality)) status = -32;
    }
    pthread_mutex_unlock(&lock);
    PostMessage(window, WM_SNAPOK, status ? 0 : number, status);
}

void GetSnapshotValues(char *name) { strcpy(name, snapshot_names[standin_delivering() % 16]); }

void ApplySettings(const char *dir, const char *file, int padding, int type, int quality)
{
    char v[512];
    snprintf(v, sizeof v, "%s|%s|%d|%d|%d", dir, file, padding, type, quality);
    if (getenv("STANDIN_DIR")) sd_set(SETTINGS, "FileSettings", v);
}

/* Resolutions: "id:WxH" items of camera.txt's Resolutions. */
static int resolution(int index, int *id, int *w, int *h, int *bpp)
{
    char list[512] = "", *item;
    sd_get(SETTINGS, "Resolutions", list, sizeof list);
    item = strtok(list, ",");
    for (int i = 0; item && i < index; i++) item = strtok(NULL, ",");
    if (!item || sscanf(item, "%d:%dx%d", id, w, h) != 3) return 1;
    *bpp = 24;
    return 0;
}

static int resolution_index;
int GetImageResolutionCount(void) { int id, w, h, bpp, n = 0; while (resolution(n, &id, &w, &h, &bpp) == 0) n++; return n; }
int GetFirstResolution(int *id, int *w, int *h, int *bpp) { resolution_index = 0; return resolution(resolution_index++, id, w, h, bpp); }
int GetNextResolution(int *id, int *w, int *h, int *bpp) { return resolution(resolution_index++, id, w, h, bpp); }

/* The viewfinder takes the lowest, middle or highest format for the preset given to CameraInit. */
int GetCurrentViewfinderResolution(int *id, int *w, int *h, int *bpp)
{
    int n = GetImageResolutionCount();
    return resolution(viewfinder == 0 ? 0 : viewfinder == 1 ? n / 2 : n - 1, id, w, h, bpp);
}

int FindClosedFormatID(int w, int h)
{
    int id, rw, rh, bpp, best = 0, distance = -1;
    for (int i = 0; resolution(i, &id, &rw, &rh, &bpp) == 0; i++) {
        int d = abs(rw - w) + abs(rh - h);
        if (distance < 0 || d < distance) { distance = d; best = id; }
    }
    return best;
}

/* The directory of a "<dir>\*.*" pattern. */
static void pattern_dir(const char *pattern, char *dir, size_t n)
{
    snprintf(dir, n, "%s", pattern);
    char *star = strstr(dir, "\\*.*");
    if (star) *star = 0;
}

int TestDirectory(const char *pattern)
{
    char dir[512];
    pattern_dir(pattern, dir, sizeof dir);
    return directory_exists(dir);
}

int GetNumberOfFiles(const char *pattern)
{
    char dir[512], path[512];
    pattern_dir(pattern, dir, sizeof dir);
    sd_unixpath(*dir ? dir : "\\", path, sizeof path);
    DIR *d = opendir(path);
    int n = 0;
    for (struct dirent *e; d && (e = readdir(d)); ) if (e->d_type == DT_REG) n++;
    if (d) closedir(d);
    return n;
}

/* Circular capture keeps the last pool frames, at most one per interval, until it stops. */
int StartCircularCapture(int format, int pool, int interval, const char *dir, const char *file, int padding, int type, int quality)
{
    if (pool <= 0 || !directory_exists(dir)) return -1;
    pthread_mutex_lock(&lock);
    ring.frames = calloc(pool, sizeof(frame));
    ring.times = calloc(pool, sizeof(long long));
    ring.pool = pool; ring.interval = interval; ring.count = 0; ring.next = 0; ring.last = 0;
    snprintf(ring.dir, sizeof ring.dir, "%s", dir);
    snprintf(ring.file, sizeof ring.file, "%s", file);
    ring.padding = padding; ring.type = type; ring.quality = quality;
    ring.on = 1;
    pthread_mutex_unlock(&lock);
    return 0;
}

int GetPictureStorageCount(void) { return ring.count; }

/* Writes all, the newest or the oldest count frames, oldest first. */
void StopCircularCapture(int selector, int count)
{
    pthread_mutex_lock(&lock);
    int first = 0, n = ring.count;
    if (selector != 0 && count < n) { if (selector == 1) first = n - count; n = count; }
    for (int i = first; i < first + n; i++) {
        char name[260], path[260];
        int slot = (ring.next - ring.count + i + ring.pool) % ring.pool;
        file_name(ring.dir, ring.file, ring.padding ? ring.padding : 1, ring.type, i - first + 1, ring.times[slot], name, path);
        write_image(path, &ring.frames[slot], ring.type, ring.quality);
    }
    for (int i = 0; i < ring.pool; i++) free(ring.frames[i].bgr);
    free(ring.frames);
    free(ring.times);
    memset(&ring, 0, sizeof ring);
    pthread_mutex_unlock(&lock);
}

void SetMotionDetectionValues(int enabled, double grid, double low, double high, double conn, int frames, int visualize)
{
    motion.enabled = enabled; motion.grid = grid; motion.low = low; motion.high = high; motion.conn = conn; motion.frames = frames;
}

/* Overlays, imprint, view and sound settings: kept in camera.txt. */
void SetDateTimePos(int pos) { sd_seti(SETTINGS, "DateTimePos", pos); }
void SetCaptionPos(int pos) { sd_seti(SETTINGS, "CaptionPos", pos); }
void SetCompassPos(int pos) { sd_seti(SETTINGS, "CompassPos", pos); }
void SetCaptionString(const char *caption) { sd_set(SETTINGS, "Caption", caption); }
void SetCaptureSoundFile(const char *file) { sd_set(SETTINGS, "CaptureSound", file); }
void SetInfoOnOff(int on) { sd_seti(SETTINGS, "Info", on); }
void DisplayCameraInfo(int on) { sd_seti(SETTINGS, "CameraInfo", on); }
void ShowHistogram(int on) { sd_seti(SETTINGS, "Histogram", on); }
void SetImageUpdateInterval(int ms) { update_interval = ms; sd_seti(SETTINGS, "UpdateInterval", ms); }
int GetImageUpdateInterval(void) { return update_interval; }
void SetDigitalZoom(double zoom) { char v[32]; snprintf(v, sizeof v, "%.2f", zoom); sd_set(SETTINGS, "Zoom", v); }

int GetFeature(unsigned id, int *available, int *min, int *max, int *current_value, int *step, int *def, int *automode, int *supportsauto)
{
    char key[32], v[128] = "";
    snprintf(key, sizeof key, "Feature%u", id);
    *available = 0;
    if (!sd_get(SETTINGS, key, v, sizeof v)) return 0;
    sscanf(v, "%d,%d,%d,%d,%d,%d,%d,%d", available, min, max, current_value, step, def, automode, supportsauto);
    return 0;
}

int SetFeature(unsigned id, int value, int automode)
{
    int available = 0, min = 0, max = 0, cur = 0, step = 0, def = 0, a = 0, canauto = 0;
    char key[32], v[128];
    GetFeature(id, &available, &min, &max, &cur, &step, &def, &a, &canauto);
    if (!available || value < min || value > max) return -1;
    snprintf(key, sizeof key, "Feature%u", id);
    snprintf(v, sizeof v, "%d,%d,%d,%d,%d,%d,%d,%d", available, min, max, value, step, def, automode, canauto);
    sd_set(SETTINGS, key, v);
    return 0;
}

/* Scenes: names are handed out as UTF-16, and taken as UTF-8. */
static int scene(int index, char *name, size_t n)
{
    char list[512] = "", *item;
    sd_get(SETTINGS, "Scenes", list, sizeof list);
    item = strtok(list, ",");
    for (int i = 0; item && i < index; i++) item = strtok(NULL, ",");
    if (item) snprintf(name, n, "%s", item);
    return item != NULL;
}

static uint16_t scene_text[128];
static int scene_cursor;
static uint16_t *scene_at(int index)
{
    char name[128];
    if (!scene(index, name, sizeof name)) return NULL;
    utf8_to_u16(name, scene_text, 128);
    return scene_text;
}

int ScenesCount(void) { char name[128]; int n = 0; while (scene(n, name, sizeof name)) n++; return n; }
uint16_t *GetFirstScene(void) { scene_cursor = 0; return scene_at(scene_cursor++); }
uint16_t *GetNextScene(void) { return scene_at(scene_cursor++); }
int GetSceneIndex(void) { return sd_geti(SETTINGS, "Scene", 0); }
int SetSceneIndex(int index) { if (index < 0 || index >= ScenesCount()) return -1; sd_seti(SETTINGS, "Scene", index); return 0; }
uint16_t *GetScene(void) { return scene_at(GetSceneIndex()); }
int SetScene(const char *name)
{
    char known[128];
    for (int i = 0; scene(i, known, sizeof known); i++)
        if (strcmp(known, name) == 0) return SetSceneIndex(i);
    return -1;
}

void EventLog(const char *file, const char *func, const char *message)
{
    char path[512];
    sd_unixpath(file, path, sizeof path);
    FILE *f = fopen(path, "a");
    if (!f) return;
    fprintf(f, "%s: %s\n", func, message);
    fclose(f);
}
