/* Stand-in for the memory-button reader library blinkce.dll. The button touching the reader is
   button.txt in STANDIN_DIR: "Serial=...", "Creator=..." and a "File.<name>=<content>" line per
   file. Blink_BtnRead reads it into memory, the Btn* calls work on that copy, and
   Blink_BtnWrite writes it back. Results: 0, or the btnErr* bits. */
#include "standin.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERR_READ 1
#define ERR_WRITE 4
#define CAPACITY 4096

static int on, loaded, selected = -1, position, count;
static char serial[64], creator[64];
static struct { char name[32]; char data[CAPACITY]; int size; } files[16];

short Blink_On(short port, unsigned baud, short param) { on = 1; return 0; }
short Blink_Off(void) { on = 0; loaded = 0; return 0; }

short Blink_Contact(unsigned char *contact)
{
    char path[1024];
    FILE *f = on && sd_path("button.txt", path, sizeof path) ? fopen(path, "r") : NULL;
    *contact = f != NULL;
    if (f) fclose(f);
    return on ? 0 : ERR_READ;
}

short Blink_BtnRead(short rescue, const char *password, short kind)
{
    char *text = on ? sd_read("button.txt", NULL) : NULL;
    if (!text) return ERR_READ;
    count = 0; selected = -1; serial[0] = creator[0] = 0;
    for (char *line = strtok(text, "\r\n"); line; line = strtok(NULL, "\r\n")) {
        char *eq = strchr(line, '=');
        if (!eq) continue;
        *eq = 0;
        if (strcmp(line, "Serial") == 0) snprintf(serial, sizeof serial, "%s", eq + 1);
        else if (strcmp(line, "Creator") == 0) snprintf(creator, sizeof creator, "%s", eq + 1);
        else if (strncmp(line, "File.", 5) == 0 && count < 16) {
            snprintf(files[count].name, sizeof files[count].name, "%s", line + 5);
            files[count].size = snprintf(files[count].data, CAPACITY, "%s", eq + 1);
            count++;
        }
    }
    free(text);
    loaded = 1;
    return 0;
}

short Blink_BtnWrite(void)
{
    if (!loaded) return ERR_WRITE;
    static char text[16 * (CAPACITY + 64) + 256];
    int n = sprintf(text, "Serial=%s\nCreator=%s\n", serial, creator);
    for (int i = 0; i < count; i++)
        n += sprintf(text + n, "File.%s=%.*s\n", files[i].name, files[i].size, files[i].data);
    return sd_write("button.txt", text, n) ? 0 : ERR_WRITE;
}

short Blink_BtnGetNumFiles(void) { return loaded ? count : 0; }

short Blink_BtnGetFileInfo(short file, char *name, unsigned short *size)
{
    if (!loaded || file < 0 || file >= count) return ERR_READ;
    strcpy(name, files[file].name);
    *size = (unsigned short)files[file].size;
    return 0;
}

short Blink_BtnSelectFile(short file, unsigned short pos)
{
    if (!loaded || file < 0 || file >= count) return ERR_READ;
    selected = file;
    position = pos;
    return 0;
}

short Blink_BtnFileSetPos(unsigned short pos)
{
    if (selected < 0 || pos > files[selected].size) return ERR_READ;
    position = pos;
    return 0;
}

short Blink_BtnFileGetPos(unsigned short *pos) { *pos = (unsigned short)position; return selected < 0 ? ERR_READ : 0; }

/* Reads up to max characters from the position of the selected file. */
short Blink_BtnFileReadStr(char *buffer, short max)
{
    if (selected < 0) return ERR_READ;
    int n = files[selected].size - position;
    if (n > max - 1) n = max - 1;
    memcpy(buffer, files[selected].data + position, n);
    buffer[n] = 0;
    position += n;
    return 0;
}

short Blink_BtnFileReadBlk(char *buffer, unsigned short size) { return Blink_BtnFileReadStr(buffer, (short)(size + 1)); }

/* Writes at the position of the selected file, which grows as needed. */
short Blink_BtnFileWriteStr(const char *text)
{
    int n = (int)strlen(text);
    if (selected < 0 || position + n > CAPACITY) return ERR_WRITE;
    memcpy(files[selected].data + position, text, n);
    position += n;
    if (position > files[selected].size) files[selected].size = position;
    return 0;
}

short Blink_BtnFileWriteBlk(const char *buffer, unsigned short size) { return Blink_BtnFileWriteStr(buffer); }

short Blink_BtnFileAppendStr(const char *text)
{
    if (selected < 0) return ERR_WRITE;
    position = files[selected].size;
    return Blink_BtnFileWriteStr(text);
}

short Blink_BtnAddFile(const char *name, unsigned short size, unsigned short fill)
{
    if (!loaded || count == 16 || size > CAPACITY) return ERR_WRITE;
    snprintf(files[count].name, sizeof files[count].name, "%s", name);
    memset(files[count].data, fill, size);
    files[count].size = size;
    count++;
    return 0;
}

short Blink_BtnDeleteFile(unsigned short file)
{
    if (!loaded || file >= count) return ERR_WRITE;
    memmove(&files[file], &files[file + 1], (count - file - 1) * sizeof files[0]);
    count--;
    selected = -1;
    return 0;
}

short Blink_BtnGetFreeMem(void)
{
    int used = 0;
    for (int i = 0; i < count; i++) used += files[i].size;
    return loaded ? (short)(16 * 1024 - used) : 0;
}

short Blink_BtnGetCreatorStr(char *text) { strcpy(text, loaded ? creator : ""); return loaded ? 0 : ERR_READ; }
short Blink_BtnSetCreatorStr(const char *text) { if (!loaded) return ERR_WRITE; snprintf(creator, sizeof creator, "%s", text); return 0; }
short Blink_BtnGetSerialNumStr(char *text) { strcpy(text, loaded ? serial : ""); return loaded ? 0 : ERR_READ; }
