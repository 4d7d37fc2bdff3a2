/* Shared helpers of the native stand-ins: files in STANDIN_DIR, their own threads, CE paths,
   UTF-16 strings. */
#define _GNU_SOURCE
#include "standin.h"
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

int sd_path(const char *name, char *out, size_t n)
{
    const char *dir = getenv("STANDIN_DIR");
    if (strchr(name, '/')) { snprintf(out, n, "%s", name); return 1; }
    if (!dir || !*dir) { out[0] = 0; return 0; }
    snprintf(out, n, "%s/%s", dir, name);
    return 1;
}

char *sd_read(const char *name, size_t *len)
{
    char path[1024];
    if (!sd_path(name, path, sizeof path)) return NULL;
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *data = malloc(size + 1);
    size_t got = fread(data, 1, size, f);
    fclose(f);
    data[got] = 0;
    if (len) *len = got;
    return data;
}

int sd_write(const char *name, const char *data, size_t len)
{
    char path[1024];
    if (!sd_path(name, path, sizeof path)) return 0;
    FILE *f = fopen(path, "wb");
    if (!f) return 0;
    fwrite(data, 1, len, f);
    fclose(f);
    return 1;
}

/* Finds the line "key=..." in text: start of the line, or NULL. */
static char *find_key(char *text, const char *key)
{
    size_t k = strlen(key);
    for (char *line = text; line && *line; ) {
        if (strncmp(line, key, k) == 0 && line[k] == '=') return line;
        line = strchr(line, '\n');
        if (line) line++;
    }
    return NULL;
}

int sd_get(const char *name, const char *key, char *out, size_t n)
{
    char *text = sd_read(name, NULL);
    if (!text) return 0;
    char *line = find_key(text, key);
    if (line) {
        line += strlen(key) + 1;
        size_t len = strcspn(line, "\r\n");
        if (len >= n) len = n - 1;
        memcpy(out, line, len);
        out[len] = 0;
    }
    free(text);
    return line != NULL;
}

int sd_geti(const char *name, const char *key, int def)
{
    char value[64];
    return sd_get(name, key, value, sizeof value) ? (int)strtol(value, NULL, 0) : def;
}

int sd_set(const char *name, const char *key, const char *value)
{
    size_t len = 0;
    char *text = sd_read(name, &len);
    if (!text) { text = calloc(1, 1); len = 0; }
    size_t cap = len + strlen(key) + (value ? strlen(value) : 0) + 4;
    char *out = malloc(cap);
    char *line = find_key(text, key);
    size_t pos = 0;
    if (line) {
        char *end = strchr(line, '\n');
        end = end ? end + 1 : text + len;
        memcpy(out, text, line - text);
        pos = line - text;
        if (value) pos += sprintf(out + pos, "%s=%s\n", key, value);
        memcpy(out + pos, end, text + len - end);
        pos += text + len - end;
    } else {
        memcpy(out, text, len);
        pos = len;
        if (pos && out[pos - 1] != '\n') out[pos++] = '\n';
        if (value) pos += sprintf(out + pos, "%s=%s\n", key, value);
    }
    int ok = sd_write(name, out, pos);
    free(out);
    free(text);
    return ok;
}

int sd_seti(const char *name, const char *key, int value)
{
    char v[16];
    snprintf(v, sizeof v, "%d", value);
    return sd_set(name, key, v);
}

int sd_append(const char *name, const char *text)
{
    char path[1024];
    if (!sd_path(name, path, sizeof path)) return 0;
    FILE *f = fopen(path, "ab");
    if (!f) return 0;
    fputs(text, f);
    fclose(f);
    return 1;
}

int sd_take_line(const char *name, char *out, size_t n)
{
    size_t len;
    char *text = sd_read(name, &len);
    if (!text || !*text) { free(text); return 0; }
    size_t line = strcspn(text, "\n"), keep = line < n ? line : n - 1;
    memcpy(out, text, keep);
    out[keep] = 0;
    if (keep && out[keep - 1] == '\r') out[keep - 1] = 0;
    size_t rest = line < len ? line + 1 : len;
    sd_write(name, text + rest, len - rest);
    free(text);
    return 1;
}

int sd_take(const char *name)
{
    char path[1024];
    return sd_path(name, path, sizeof path) && unlink(path) == 0;
}

static pthread_mutex_t workers = PTHREAD_MUTEX_INITIALIZER;

static void *worker_main(void *arg)
{
    sd_worker *w = arg;
    for (;;) {
        int more = w->step();
        pthread_mutex_lock(&workers);
        /* A start while this round decided to stop makes another round. */
        if (!more && !w->again) { w->running = 0; pthread_mutex_unlock(&workers); return NULL; }
        w->again = 0;
        pthread_mutex_unlock(&workers);
        usleep(w->interval_ms * 1000);
    }
}

void sd_worker_start(sd_worker *w)
{
    pthread_mutex_lock(&workers);
    if (w->running) w->again = 1;
    else {
        pthread_t thread;
        w->running = 1;
        w->again = 0;
        pthread_create(&thread, NULL, worker_main, w);
        pthread_setname_np(thread, w->name);
        pthread_detach(thread);
    }
    pthread_mutex_unlock(&workers);
}

void sd_unixpath(const char *in, char *out, size_t n)
{
    snprintf(out, n, "%s", in ? in : "");
    for (char *p = out; *p; p++)
        if (*p == '\\') *p = '/';
}

size_t u16len(const uint16_t *s)
{
    size_t n = 0;
    while (s && s[n]) n++;
    return n;
}

void u16_to_utf8(const uint16_t *in, char *out, size_t n)
{
    size_t o = 0;
    for (; in && *in && o + 4 < n; in++) {
        uint16_t c = *in;
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
}

size_t utf8_to_u16(const char *in, uint16_t *out, size_t n)
{
    const unsigned char *p = (const unsigned char *)in;
    size_t o = 0;
    while (p && *p && o + 1 < n) {
        if (*p < 0x80) out[o++] = *p++;
        else if ((*p & 0xE0) == 0xC0 && p[1]) { out[o++] = ((p[0] & 0x1F) << 6) | (p[1] & 0x3F); p += 2; }
        else if (p[1] && p[2]) { out[o++] = ((p[0] & 0x0F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F); p += 3; }
        else break;
    }
    if (n) out[o] = 0;
    return o;
}
