/* Stand-in for the imager library ITCImager.DLL: the imager (video, snapshots, raw pictures,
   settings), signature capture and scenario capture (SigCAP2). Input in STANDIN_DIR:
   - picture.bmp or picture.jpg: what the imager sees (a snapshot of a type takes the file of
     that type when there is one); without a picture a signature capture fails;
   - trigger: present when the scan trigger is pulled; arming signature capture on the trigger
     takes it away and starts the capture;
   - sigcap2.txt: what the scenario-capture thread sees, lines "capture <scenario 0-3> <label
     data>" and "direction <bits>": while it runs, each pull of the trigger takes one line.
   One window at a time reads pictures, and one captures signatures (a second gets -15). The
   video and scenario-capture threads end when no window reads pictures or captures.
   Settings are kept in imager.txt (Version gives the library's version, 3.30 when absent), the
   scenarios' parameters in scenarios.txt as "<scenario>/<field id>=value". */
#include "standin.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SETTINGS "imager.txt"
#define SCENARIOS "scenarios.txt"
#define WM_PICTURE 1025
#define WM_SIGCAP_READY 1025
#define WM_SIGCAP_FAILED 1026
#define WM_CAPTURE_ON_TRIGGER 1027
#define WM_SIGCAP2_CAPTURE 1057
#define WM_SIGCAP2_DIRECTION 1058

int PostMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam);

static intptr_t video_window, sigcap_window, sigcap2_window;
static volatile int video_running, frame_acknowledged = 1;
static char generated[4][512];
static unsigned char labels[4][2048];
static int label_length[4];


/* The picture the imager sees: of the type asked for (0 BMP, 1 JPG) when there is one. */
static char *picture(int type, size_t *len)
{
    char *data = sd_read(type == 1 ? "picture.jpg" : "picture.bmp", len);
    return data ? data : sd_read(type == 1 ? "picture.bmp" : "picture.jpg", len);
}

static int write_picture(const char *name, int type)
{
    char path[1024];
    size_t len;
    char *data = picture(type, &len);
    if (!data) return 0;
    sd_unixpath(name, path, sizeof path);
    int ok = sd_write(path[0] == '/' ? path : name, data, len);
    free(data);
    return ok;
}

/* While the video runs, a frame is posted each time the one before it has been taken. */
static int video(void)
{
    if (!video_window) return 0;
    if (video_running && frame_acknowledged) {
        size_t len;
        char *data = picture(0, &len);
        if (data) {
            frame_acknowledged = 0;
            PostMessage(video_window, WM_PICTURE, 1, (intptr_t)len);
            free(data);
        }
    }
    return 1;
}
static sd_worker video_thread = { video, 50, "imager-video" };

int ITCIMAGER_Open(void) { return 0; }
int ITCIMAGER_Close(void) { video_running = 0; return 0; }
void ITCImagerVersion(double *version)
{
    char v[32] = "3.30";
    sd_get(SETTINGS, "Version", v, sizeof v);
    *version = atof(v);
}

/* One window at a time reads pictures, and one captures signatures. */
int ITCIMAGER_WinAsyncRead(intptr_t hwnd, int size, int sigcap)
{
    intptr_t owner = sigcap ? sigcap_window : video_window;
    if (owner && owner != hwnd) return -15;
    if (sigcap) sigcap_window = hwnd;
    else { video_window = hwnd; sd_seti(SETTINGS, "Resolution", size); sd_worker_start(&video_thread); }
    return 0;
}

int ITCIMAGER_StopAsync(intptr_t hwnd, int sigcap)
{
    if (sigcap && sigcap_window == hwnd) sigcap_window = 0;
    else if (!sigcap && video_window == hwnd) { video_window = 0; video_running = 0; }
    return 0;
}

void SetVideoRunning(intptr_t hwnd, int on) { video_running = on; frame_acknowledged = 1; sd_seti(SETTINGS, "VideoRunning", on); }
void SetPicReadyEvent(intptr_t token) { frame_acknowledged = 1; }

int GetImageBuffer(unsigned char *buffer, int len)
{
    size_t size;
    char *data = picture(0, &size);
    if (!data) return 0;
    if ((size_t)len < size) size = len;
    memcpy(buffer, data, size);
    free(data);
    return (int)size;
}

void RequestPicture(intptr_t hwnd, const char *path, int resolution, int type) { write_picture(path, type); }

void RequestRawPicture(intptr_t hwnd, unsigned char *buffer, int resolution, int *len)
{
    size_t size;
    char *data = picture(0, &size);
    if (!data) { *len = 0; return; }
    if ((size_t)*len < size) size = *len;
    memcpy(buffer, data, size);
    *len = (int)size;
    free(data);
}

/* Settings: kept and reported back. */
void UseJPG4Transport(int on) { sd_seti(SETTINGS, "JPG4Transport", on); }
void SetHistogramCorr(intptr_t h, int on) { sd_seti(SETTINGS, "HistogramCorr", on); }
void SetFlipPicture(intptr_t h, int on) { sd_seti(SETTINGS, "FlipPicture", on); }
void SetMirrorPicture(intptr_t h, int on) { sd_seti(SETTINGS, "MirrorPicture", on); }
void SetBrightness(intptr_t h, int value) { sd_seti(SETTINGS, "Brightness", value); }
int SetOnscreenInfo(int on) { sd_seti(SETTINGS, "OnscreenInfo", on); return 1; }
void SetOnscreenDateTime(int pos) { sd_seti(SETTINGS, "OnscreenDateTime", pos); }
void SetOnscreenCaptionPos(int pos) { sd_seti(SETTINGS, "OnscreenCaptionPos", pos); }
void SetOnscreenCaption(const char *caption) { sd_set(SETTINGS, "OnscreenCaption", caption); }
void SetDrawMode(int mode) { sd_seti(SETTINGS, "DrawMode", mode); }
void SetOnScreenLogo(int mode) { sd_seti(SETTINGS, "OnScreenLogo", mode); }
int ITCSetIllumOn(int on) { sd_seti(SETTINGS, "IllumOn", on); return 1; }
int ITCSetAimerOn(int on) { sd_seti(SETTINGS, "AimerOn", on); return 1; }
int ITCSetLightMode(int mode) { sd_seti(SETTINGS, "LightMode", mode); return 1; }
int ITCGetLightMode(int *mode) { *mode = sd_geti(SETTINGS, "LightMode", 0); return 1; }
void ITCSetImagingMode(int mode) { sd_seti(SETTINGS, "ImagingMode", mode); }
void ITCGetImagingMode(int *mode) { *mode = sd_geti(SETTINGS, "ImagingMode", 0); }
void ITCSetLightGoal(int goal) { sd_seti(SETTINGS, "LightGoal", goal); }
void ITCGetLightGoal(int *goal) { *goal = sd_geti(SETTINGS, "LightGoal", 0); }
void ITCSetIllumLevel(int level) { sd_seti(SETTINGS, "IllumLevel", level); }
void ITCGetIllumLevel(int *level) { *level = sd_geti(SETTINGS, "IllumLevel", 0); }
void ITCSetIllumFlashingMode(int mode) { sd_seti(SETTINGS, "IllumFlashingMode", mode); }
void ITCGetIllumFlashingMode(int *mode) { *mode = sd_geti(SETTINGS, "IllumFlashingMode", 0); }
void ITCSetAimerFlashingMode(int mode) { sd_seti(SETTINGS, "AimerFlashingMode", mode); }
void ITCGetAimerFlashingMode(int *mode) { *mode = sd_geti(SETTINGS, "AimerFlashingMode", 0); }
void ITCSetIllumination(int status) { sd_seti(SETTINGS, "Illumination", status); }
void ITCSetPresetMode(int mode) { sd_seti(SETTINGS, "PresetMode", mode); }
void ITCSetAimerDuration(int duration) { sd_seti(SETTINGS, "AimerDuration", duration); }
void ITCGetAimerDuration(int *duration) { *duration = sd_geti(SETTINGS, "AimerDuration", 0); }

/* Signature capture: the picture is written to the file and the window told whether it was. */
void KickOffSigCapEvent(const char *file, int type, int aspect, int width, int height, int x, int y, int bits)
{
    char shape[128];
    snprintf(shape, sizeof shape, "%d %d %d %d %d %d", aspect, width, height, x, y, bits);
    sd_set(SETTINGS, "SigCapShape", shape);
    PostMessage(sigcap_window, write_picture(file, type) ? WM_SIGCAP_READY : WM_SIGCAP_FAILED, 0, 0);
}

/* Armed on the trigger, a pulled trigger asks the window to start the capture. */
/* Exported under another name than the RFID library's SetUseScanTrigger; the dllmap maps it. */
void ITCImager_SetUseScanTrigger(intptr_t hwnd, int on)
{
    sd_seti(SETTINGS, "UseScanTrigger", on);
    if (on && sd_take("trigger")) PostMessage(hwnd, WM_CAPTURE_ON_TRIGGER, 0, 0);
}

void ITCIMAGER_CancelSigCap(void) { sd_seti(SETTINGS, "UseScanTrigger", 0); sd_seti(SETTINGS, "Cancelled", sd_geti(SETTINGS, "Cancelled", 0) + 1); }

/* Scenario capture. */
static void scenario_key(int scenario, const char *field, char *out, size_t n) { snprintf(out, n, "%d/%s", scenario, field); }

static int scenario_int(int scenario, int fid, int def)
{
    char k[32];
    snprintf(k, sizeof k, "%d/%d", scenario, fid);
    return sd_geti(SCENARIOS, k, def);
}

int GetScenarioParameters(int s, int *mode, int *bcid, int *focus, int *ratio, int *correction, int *quality, int *mapping,
    int *format, int *compression, int *contrast, int *edge, int *filtering, int *length, int *hoffset, int *voffset,
    int *awidth, int *aheight, int *bwidth, int *bheight, char *mask, int masklen)
{
    *mode = scenario_int(s, 0x40, 0); *bcid = scenario_int(s, 0x44, 0); *focus = scenario_int(s, 0x48, 0);
    *ratio = scenario_int(s, 0x50, 0); *correction = scenario_int(s, 0x54, 0); *quality = scenario_int(s, 0x5C, 50);
    *mapping = scenario_int(s, 0x60, 0); *format = scenario_int(s, 0x64, 0); *compression = scenario_int(s, 0x68, 0);
    *contrast = scenario_int(s, 0x6C, 0); *edge = scenario_int(s, 0x70, 0); *filtering = scenario_int(s, 0x74, 0);
    *length = scenario_int(s, 0x80, 0); *hoffset = scenario_int(s, 0x84, 0); *voffset = scenario_int(s, 0x88, 0);
    *awidth = scenario_int(s, 0x8C, 0); *aheight = scenario_int(s, 0x90, 0); *bwidth = scenario_int(s, 0x94, 0);
    *bheight = scenario_int(s, 0x98, 0);
    char k[32], value[256] = "";
    snprintf(k, sizeof k, "%d/%d", s, 0xC0);
    sd_get(SCENARIOS, k, value, sizeof value);
    snprintf(mask, masklen, "%s", value);
    return 1;
}

/* Commands are collected from BeginCommands and applied by ExecuteCommands. */
static char batch[8192];
void BeginCommands(void) { batch[0] = 0; }
void EndCommands(void) { batch[0] = 0; }
static void add_command(int s, unsigned char fid, const char *value)
{
    size_t used = strlen(batch);
    snprintf(batch + used, sizeof batch - used, "%d/%d=%s\n", s, fid, value);
}
void AddCommandInt(int s, unsigned char fid, int value) { char v[16]; snprintf(v, sizeof v, "%d", value); add_command(s, fid, v); }
void AddCommandInt16(int s, unsigned char fid, int value) { AddCommandInt(s, fid, (short)value); }
void AddCommandByte(int s, unsigned char fid, unsigned char value) { AddCommandInt(s, fid, value); }
void AddCommandString(int s, unsigned char fid, const char *value) { add_command(s, fid, value); }
void ExecuteCommands(void)
{
    for (char *line = strtok(batch, "\n"); line; line = strtok(NULL, "\n")) {
        char *eq = strchr(line, '=');
        *eq = 0;
        sd_set(SCENARIOS, line, eq + 1);
    }
    batch[0] = 0;
}

static void set_scenario(int s, const char *field, const char *value) { char k[64]; scenario_key(s, field, k, sizeof k); sd_set(SCENARIOS, k, value); }
static void set_scenario_int(int s, const char *field, int value) { char k[64]; scenario_key(s, field, k, sizeof k); sd_seti(SCENARIOS, k, value); }
void SetScenarioFilename(int s, const char *name) { set_scenario(s, "Filename", name); }
void SetScenarioFileType(int s, int type) { set_scenario_int(s, "FileType", type); }
void SetScenarioFilePadding(int s, int padding) { set_scenario_int(s, "FilePadding", padding); }
void SetScenarioCaptionString(int s, const char *caption) { set_scenario(s, "Caption", caption); }
void SetScenarioDateTimePos(int s, int pos) { set_scenario_int(s, "DateTimePos", pos); }
void SetScenarioCaptionPos(int s, int pos) { set_scenario_int(s, "CaptionPos", pos); }
void SetScenarioImageQuality(int s, int quality) { set_scenario_int(s, "ImageQuality", quality); }

/* The scenario-capture thread: each pull of the trigger takes a line of sigcap2.txt; a capture
   is written to its scenario's file as set then (name, then .jpg or .bmp by its file type). */
static int sigcap2(void)
{
    char line[2600];
    intptr_t hwnd = sigcap2_window;
    if (!hwnd) return 0;
    if (sd_take("trigger") && sd_take_line("sigcap2.txt", line, sizeof line)) {
        int s, bits, used = 0;
        if (sscanf(line, "capture %d %n", &s, &used) == 1 && used && s >= 0 && s < 4) {
            char k[64], name[480] = "\\SigCap";
            scenario_key(s, "Filename", k, sizeof k);
            sd_get(SCENARIOS, k, name, sizeof name);
            scenario_key(s, "FileType", k, sizeof k);
            int type = sd_geti(SCENARIOS, k, 1);
            snprintf(generated[s], sizeof generated[s], "%s.%s", name, type == 0 ? "bmp" : "jpg");
            write_picture(generated[s], type == 0 ? 0 : 1);
            label_length[s] = (int)strlen(line + used) < 2048 ? (int)strlen(line + used) : 2048;
            memcpy(labels[s], line + used, label_length[s]);
            PostMessage(hwnd, WM_SIGCAP2_CAPTURE, 0, s);
        } else if (sscanf(line, "direction %d", &bits) == 1)
            PostMessage(hwnd, WM_SIGCAP2_DIRECTION, 0, bits);
    }
    return 1;
}
static sd_worker sigcap2_thread = { sigcap2, 50, "imager-sigcap2" };

int StartSigCap2Thread(intptr_t hwnd)
{
    sigcap2_window = hwnd;
    sd_worker_start(&sigcap2_thread);
    return 0;
}

void StopSigCap2Thread(void) { sigcap2_window = 0; }

void GetScenarioFileParameters(int s, char *name) { strcpy(name, s >= 0 && s < 4 ? generated[s] : ""); }

void GetScenarioSigCapData(int s, char *name, unsigned char *data, int *length)
{
    GetScenarioFileParameters(s, name);
    *length = s >= 0 && s < 4 ? label_length[s] : 0;
    if (*length) memcpy(data, labels[s], *length);
}
