/* Stand-in for the memory-button reader library blinkce.dll. The button touching the reader is
   button.txt in STANDIN_DIR: "Serial=..." (hex), "Creator=...", "Lot=...", "Run=...",
   "Attributes=...", "Locked=1" and a "File.<name>=<content>" line per file; the versions of the
   library and the reader are its keys "Version", "BlinkVersion", "DLLVersion" ("major.minor")
   and "DLLInfo". Blink_BtnRead reads the button into an image in memory, the Btn* calls work on
   that image (a locked one takes no changes), Blink_BtnUndo goes back to what was last read and
   Blink_BtnWrite writes the image back. The progress window and mode are kept in blink.txt.
   Results: 0, or the btnErr* bits. */
#include "standin.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define BUTTON "button.txt"
#define ERR_READ 1
#define ERR_WRITE 4
#define ERR_LOCKED 8
#define CAPACITY 4096

static int on, loaded, selected = -1, position, read_kind;
static struct button {
    char serial[64], creator[64];
    int lot, attributes, locked, count;
    unsigned run;
    struct { char name[32]; char data[CAPACITY]; int size; } files[16];
} image, last_read;

short Blink_On(short port, unsigned baud, short param) { on = 1; return 0; }
short Blink_Off(void) { on = 0; loaded = 0; return 0; }

/* A "major.minor" key of button.txt. */
static short version(const char *key, unsigned char *major, unsigned char *minor)
{
    char v[32];
    unsigned a, b;
    if (!sd_get(BUTTON, key, v, sizeof v) || sscanf(v, "%u.%u", &a, &b) != 2) return ERR_READ;
    *major = (unsigned char)a;
    *minor = (unsigned char)b;
    return 0;
}

short Blink_GetVersion(unsigned char *major, unsigned char *minor) { return version("Version", major, minor); }
short Blink_GetBlinkVersion(unsigned char *major, unsigned char *minor) { return version("BlinkVersion", major, minor); }
short Blink_DLLVersion(unsigned char *major, unsigned char *minor) { return version("DLLVersion", major, minor); }
short Blink_GetDLLVersion(unsigned char *major, unsigned char *minor, unsigned long long *info)
{
    char v[32] = "0";
    sd_get(BUTTON, "DLLInfo", v, sizeof v);
    *info = strtoull(v, NULL, 0);
    return version("DLLVersion", major, minor);
}

short Blink_Contact(unsigned char *contact)
{
    char path[1024];
    FILE *f = on && sd_path(BUTTON, path, sizeof path) ? fopen(path, "r") : NULL;
    *contact = f != NULL;
    if (f) fclose(f);
    return on ? 0 : ERR_READ;
}

static int image_key(const char *key)
{
    static const char *keys[] = { "Serial", "Creator", "Lot", "Run", "Attributes", "Locked" };
    for (int i = 0; i < 6; i++) if (strcmp(key, keys[i]) == 0) return 1;
    return strncmp(key, "File.", 5) == 0;
}

short Blink_BtnRead(short rescue, const char *password, short kind)
{
    char *text = on ? sd_read(BUTTON, NULL) : NULL;
    if (!text) return ERR_READ;
    memset(&image, 0, sizeof image);
    selected = -1;
    for (char *line = strtok(text, "\r\n"); line; line = strtok(NULL, "\r\n")) {
        char *eq = strchr(line, '=');
        if (!eq) continue;
        *eq = 0;
        if (strcmp(line, "Serial") == 0) snprintf(image.serial, sizeof image.serial, "%s", eq + 1);
        else if (strcmp(line, "Creator") == 0) snprintf(image.creator, sizeof image.creator, "%s", eq + 1);
        else if (strcmp(line, "Lot") == 0) image.lot = (int)strtol(eq + 1, NULL, 0);
        else if (strcmp(line, "Run") == 0) image.run = (unsigned)strtoul(eq + 1, NULL, 0);
        else if (strcmp(line, "Attributes") == 0) image.attributes = (int)strtol(eq + 1, NULL, 0);
        else if (strcmp(line, "Locked") == 0) image.locked = atoi(eq + 1);
        else if (strncmp(line, "File.", 5) == 0 && image.count < 16) {
            snprintf(image.files[image.count].name, sizeof image.files[0].name, "%s", line + 5);
            image.files[image.count].size = snprintf(image.files[image.count].data, CAPACITY, "%s", eq + 1);
            image.count++;
        }
    }
    free(text);
    last_read = image;
    read_kind = (unsigned short)kind;
    loaded = 1;
    return 0;
}

/* Writes the image back over its keys of button.txt; the other lines stay. */
short Blink_BtnWrite(void)
{
    if (!loaded) return ERR_WRITE;
    static char out[16 * (CAPACITY + 64) + 4096];
    char *old = sd_read(BUTTON, NULL);
    int n = 0;
    for (char *line = old ? strtok(old, "\r\n") : NULL; line; line = strtok(NULL, "\r\n")) {
        size_t key = strcspn(line, "=");
        char name[64];
        snprintf(name, sizeof name, "%.*s", (int)key, line);
        if (!image_key(name) && n + strlen(line) + 2 < 4096) n += sprintf(out + n, "%s\n", line);
    }
    free(old);
    n += sprintf(out + n, "Serial=%s\nCreator=%s\nLot=%d\nRun=%u\nAttributes=%d\nLocked=%d\n",
                 image.serial, image.creator, image.lot, image.run, image.attributes, image.locked);
    for (int i = 0; i < image.count; i++)
        n += sprintf(out + n, "File.%s=%.*s\n", image.files[i].name, image.files[i].size, image.files[i].data);
    return sd_write(BUTTON, out, n) ? 0 : ERR_WRITE;
}

short Blink_BtnUndo(void)
{
    if (!loaded) return ERR_READ;
    image = last_read;
    selected = -1;
    return 0;
}

/* 0 when the image takes changes. */
static short changeable(void) { return !loaded ? ERR_WRITE : image.locked ? ERR_LOCKED : 0; }

short Blink_BtnLock(const unsigned char *creator)
{
    short err = changeable();
    if (err) return err;
    snprintf(image.creator, sizeof image.creator, "%s", (const char *)creator);
    image.locked = 1;
    return 0;
}

short Blink_BtnUnlock(void) { if (!loaded) return ERR_WRITE; image.locked = 0; return 0; }

short Blink_BtnGetNumFiles(void) { return loaded ? image.count : 0; }

short Blink_BtnGetFileInfo(short file, char *name, unsigned short *size)
{
    if (!loaded || file < 0 || file >= image.count) return ERR_READ;
    strcpy(name, image.files[file].name);
    *size = (unsigned short)image.files[file].size;
    return 0;
}

short Blink_BtnSelectFile(short file, unsigned short pos)
{
    if (!loaded || file < 0 || file >= image.count) return ERR_READ;
    selected = file;
    position = pos;
    return 0;
}

short Blink_BtnFileSetPos(unsigned short pos)
{
    if (selected < 0 || pos > image.files[selected].size) return ERR_READ;
    position = pos;
    return 0;
}

short Blink_BtnFileGetPos(unsigned short *pos) { *pos = (unsigned short)position; return selected < 0 ? ERR_READ : 0; }

/* Reads up to max characters from the position of the selected file. */
short Blink_BtnFileReadStr(char *buffer, short max)
{
    if (selected < 0) return ERR_READ;
    int n = image.files[selected].size - position;
    if (n > max - 1) n = max - 1;
    if (n < 0) n = 0;
    memcpy(buffer, image.files[selected].data + position, n);
    buffer[n] = 0;
    position += n;
    return 0;
}

short Blink_BtnFileReadBlk(char *buffer, unsigned short size) { return Blink_BtnFileReadStr(buffer, (short)(size + 1)); }

/* Writes n characters at the position of the selected file, which grows as needed. */
static short write_chars(const char *text, int n)
{
    short err = changeable();
    if (err) return err;
    if (selected < 0 || position + n > CAPACITY) return ERR_WRITE;
    memcpy(image.files[selected].data + position, text, n);
    position += n;
    if (position > image.files[selected].size) image.files[selected].size = position;
    return 0;
}

short Blink_BtnFileWriteStr(const char *text) { return write_chars(text, (int)strlen(text)); }

short Blink_BtnFileWriteBlk(const char *buffer, unsigned short size)
{
    return write_chars(buffer, size < strlen(buffer) ? size : (int)strlen(buffer));
}

short Blink_BtnFileAppendStr(const char *text)
{
    if (selected < 0) return ERR_WRITE;
    position = image.files[selected].size;
    return Blink_BtnFileWriteStr(text);
}

/* Sets a file's size; a file that grows is filled with the fill character. */
short Blink_BtnFileReallocate(int file, unsigned short size, unsigned char fill)
{
    short err = changeable();
    if (err) return err;
    if (file < 0 || file >= image.count || size > CAPACITY) return ERR_WRITE;
    if (size > image.files[file].size) memset(image.files[file].data + image.files[file].size, fill, size - image.files[file].size);
    image.files[file].size = size;
    if (file == selected && position > size) position = size;
    return 0;
}

short Blink_BtnAddFile(const char *name, unsigned short size, unsigned short fill)
{
    short err = changeable();
    if (err) return err;
    if (image.count == 16 || size > CAPACITY) return ERR_WRITE;
    snprintf(image.files[image.count].name, sizeof image.files[0].name, "%s", name);
    memset(image.files[image.count].data, fill, size);
    image.files[image.count].size = size;
    image.count++;
    return 0;
}

short Blink_BtnDeleteFile(unsigned short file)
{
    short err = changeable();
    if (err) return err;
    if (file >= image.count) return ERR_WRITE;
    memmove(&image.files[file], &image.files[file + 1], (image.count - file - 1) * sizeof image.files[0]);
    image.count--;
    selected = -1;
    return 0;
}

short Blink_BtnGetFreeMem(void)
{
    int used = 0;
    for (int i = 0; i < image.count; i++) used += image.files[i].size;
    return loaded ? (short)(16 * 1024 - used) : 0;
}

short Blink_BtnGetCreatorStr(char *text) { strcpy(text, loaded ? image.creator : ""); return loaded ? 0 : ERR_READ; }
short Blink_BtnSetCreatorStr(const char *text)
{
    short err = changeable();
    if (!err) snprintf(image.creator, sizeof image.creator, "%s", text);
    return err;
}
short Blink_BtnGetSerialNumStr(char *text) { strcpy(text, loaded ? image.serial : ""); return loaded ? 0 : ERR_READ; }

/* The serial number as bytes: its hex digits two by two. */
short Blink_BtnGetSerialNum(unsigned char *buffer)
{
    if (!loaded) return ERR_READ;
    unsigned byte;
    for (int i = 0; image.serial[2 * i] && sscanf(image.serial + 2 * i, "%2x", &byte) == 1; i++) buffer[i] = (unsigned char)byte;
    return 0;
}

short Blink_BtnGetLotNumber(unsigned short *lot) { *lot = loaded ? (unsigned short)image.lot : 0; return loaded ? 0 : ERR_READ; }
short Blink_BtnGetRunNumber(unsigned *run) { *run = loaded ? image.run : 0; return loaded ? 0 : ERR_READ; }
unsigned short Blink_BtnGetReadKind(void) { return loaded ? (unsigned short)read_kind : 0; }
unsigned short Blink_BtnGetAttributes(void) { return loaded ? (unsigned short)image.attributes : 0; }

short Blink_RegisterProgressHWND(intptr_t hwnd) { char v[32]; snprintf(v, sizeof v, "%ld", (long)hwnd); return sd_set("blink.txt", "ProgressHWND", v) ? 0 : ERR_WRITE; }
short Blink_SetProgressMode(short mode) { return sd_seti("blink.txt", "ProgressMode", mode) ? 0 : ERR_WRITE; }

/* Saves a file of the button to a path (a CE path, or a name in STANDIN_DIR). */
short Blink_SaveButtonFile(short file, const char *path)
{
    char p[1024];
    if (!loaded || file < 0 || file >= image.count) return ERR_READ;
    sd_unixpath(path, p, sizeof p);
    return sd_write(p, image.files[file].data, image.files[file].size) ? 0 : ERR_WRITE;
}

static short file_named(const char *name)
{
    for (short i = 0; i < image.count; i++) if (strcmp(image.files[i].name, name) == 0) return i;
    return -1;
}

short Blink_SaveButtonFileByName(const char *name, const char *path) { return Blink_SaveButtonFile(file_named(name), path); }

/* Puts the content of a path into the button file of that name, which is added when missing. */
short Blink_SaveFileToButton(const char *name, const char *path)
{
    char p[1024];
    size_t len;
    short err = changeable();
    if (err) return err;
    sd_unixpath(path, p, sizeof p);
    char *data = sd_read(p, &len);
    short file = file_named(name);
    if (!data) return ERR_READ;
    if (len > CAPACITY || (file < 0 && Blink_BtnAddFile(name, 0, 0) != 0)) { free(data); return ERR_WRITE; }
    if (file < 0) file = image.count - 1;
    memcpy(image.files[file].data, data, len);
    image.files[file].size = (int)len;
    free(data);
    return 0;
}
