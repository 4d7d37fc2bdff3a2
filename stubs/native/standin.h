/* Shared helpers of the native stand-ins (stand-ins for the handheld's device DLLs, built into
   libdevicestandin.so). What a device would sense, and what is set on it, lives in key=value
   files in the folder named by the environment variable STANDIN_DIR. */
#ifndef STANDIN_H
#define STANDIN_H
#include <stddef.h>
#include <stdint.h>

/* STANDIN_DIR/name into out; 0 when STANDIN_DIR is not set. */
int sd_path(const char *name, char *out, size_t n);
/* Whole file (STANDIN_DIR/name, or a path when name holds '/') as a malloc'd string, or NULL. */
char *sd_read(const char *name, size_t *len);
int sd_write(const char *name, const char *data, size_t len);
/* key=value lines: 1 and the value when the key is there. */
int sd_get(const char *name, const char *key, char *out, size_t n);
int sd_geti(const char *name, const char *key, int def);
/* Sets (or, with value NULL, removes) a key, keeping the other lines. */
int sd_set(const char *name, const char *key, const char *value);
int sd_seti(const char *name, const char *key, int value);
/* Adds text at the end of the file. */
int sd_append(const char *name, const char *text);
/* Takes the first line of a file away into out (without its end): 1, or 0 when there is none. */
int sd_take_line(const char *name, char *out, size_t n);
/* Takes a file away: 1 when it was there (a pulled trigger, say). */
int sd_take(const char *name);
/* A stand-in's own thread, named name: step runs every interval_ms for as long as it returns
   nonzero; then the thread ends, so that a program can end, and sd_worker_start starts it anew. */
typedef struct { int (*step)(void); int interval_ms; const char *name; int running, again; } sd_worker;
void sd_worker_start(sd_worker *w);
/* A Windows CE path with backslashes as a path on this machine. */
void sd_unixpath(const char *in, char *out, size_t n);
/* UTF-16 (as the managed code hands it) to and from UTF-8; n counts the target's units. */
void u16_to_utf8(const uint16_t *in, char *out, size_t n);
size_t utf8_to_u16(const char *in, uint16_t *out, size_t n);
size_t u16len(const uint16_t *s);
#endif
