/* Stand-in for ITCRFID.DLL, the native library of the RFID reader driven through XML documents.
   Input in STANDIN_DIR:
   - rfidreaders.txt: the reader names FindFirstReader/FindNextReader report and Open accepts, a line each;
   - rfidtags.xml: the tags in the reader's field, <Tags><Tag ID SWTT HWTAGTYPE Antenna><Field Type="SWTT"
     EntryNr Name DataType>data</Field><Field Type="Mem" Name DataType DataStart DataLen>data</Field>...;
     ITCRFID_Write changes the data there;
   - rfidattributes.txt: the reader's attributes, key=value, written back by SetAttribute;
   - rfidevents.txt: "type subsystem error text" lines of events the reader sends once it is open;
   - rfid.txt: Version=major.minor of this library (1.2 when absent).
   Sounds played are logged to rfidsounds.txt. The XMLreader_* functions parse and write XML (libxml2)
   with the cursor the managed XMLTagReader relies on. Strings are UTF-16. */
#include "standin.h"
#include <libxml/parser.h>
#include <libxml/tree.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define TAGS "rfidtags.xml"
#define ATTRIBUTES "rfidattributes.txt"

typedef struct event { int type, subsystem, error; char text[256]; struct event *next; } event;

typedef struct {
    char reader[64];
    int open, swtt_loaded, running, next_reader;
    uint16_t *xml;            /* the document of the last Command */
    event *queue;
    pthread_mutex_t lock;
    pthread_cond_t ready;
} instance;

static void reader_events(instance *in);

static void queue_event(instance *in, int type, int subsystem, int error, const char *text)
{
    event *e = calloc(1, sizeof *e), **last;
    e->type = type; e->subsystem = subsystem; e->error = error;
    snprintf(e->text, sizeof e->text, "%s", text);
    pthread_mutex_lock(&in->lock);
    for (last = &in->queue; *last; last = &(*last)->next) ;
    *last = e;
    pthread_cond_signal(&in->ready);
    pthread_mutex_unlock(&in->lock);
}

void ITCRFID_Version(int *major, int *minor)
{
    char v[32] = "1.2";
    sd_get("rfid.txt", "Version", v, sizeof v);
    *major = 0; *minor = 0;
    sscanf(v, "%d.%d", major, minor);
}

int ITCRFID_StartAll(instance **handle, const uint16_t *config)
{
    instance *in = calloc(1, sizeof *in);
    pthread_mutex_init(&in->lock, NULL);
    pthread_cond_init(&in->ready, NULL);
    *handle = in;
    return 0;
}

int ITCRFID_StopAll(instance **handle)
{
    instance *in = *handle;
    if (!in) return -3307;
    while (in->queue) { event *e = in->queue; in->queue = e->next; free(e); }
    free(in->xml);
    free(in);
    *handle = NULL;
    return 0;
}

/* The n-th line of rfidreaders.txt. */
static int reader_name(int n, char *out, size_t size)
{
    char *text = sd_read("rfidreaders.txt", NULL);
    int found = 0;
    for (char *line = text; line && *line && !found; n--) {
        size_t len = strcspn(line, "\r\n");
        if (n == 0 && len) { snprintf(out, size, "%.*s", (int)len, line); found = 1; }
        line += len;
        line += strspn(line, "\r\n");
    }
    free(text);
    return found;
}

static int find_reader(instance *in, uint16_t *buffer)
{
    char name[64];
    if (!reader_name(in->next_reader, name, sizeof name)) return -3253;
    in->next_reader++;
    utf8_to_u16(name, buffer, 33);
    return 0;
}

int ITCRFID_FindFirstReader(instance *in, uint16_t *buffer, const uint16_t *file)
{
    in->next_reader = 0;
    if (!reader_name(0, (char[64]){0}, 64)) return -3252;
    return find_reader(in, buffer);
}

int ITCRFID_FindNextReader(instance *in, uint16_t *buffer) { return find_reader(in, buffer); }

int ITCRFID_Open(instance *in, const uint16_t *device)
{
    char name[64], known[64];
    u16_to_utf8(device, name, sizeof name);
    if (in->open) return -3303;
    for (int i = 0; reader_name(i, known, sizeof known); i++)
        if (strcmp(known, name) == 0) {
            snprintf(in->reader, sizeof in->reader, "%s", name);
            in->open = 1;
            queue_event(in, 0, 5, 0, name);
            reader_events(in);
            return 0;
        }
    queue_event(in, 2, 5, -1, name);
    return -1;
}

int ITCRFID_Close(instance *in)
{
    if (!in->open) return -3300;
    in->open = 0;
    queue_event(in, 0, 6, 0, in->reader);
    return 0;
}

static xmlDocPtr load_tags(void)
{
    char path[1024];
    sd_path(TAGS, path, sizeof path);
    return xmlReadFile(path, NULL, XML_PARSE_NOBLANKS | XML_PARSE_NOERROR | XML_PARSE_NOWARNING);
}

static int is_element(xmlNodePtr n, const char *name)
{
    return n && n->type == XML_ELEMENT_NODE && (!name || strcmp((const char *)n->name, name) == 0);
}

static int attr_is(xmlNodePtr n, const char *attr, const char *value)
{
    xmlChar *v = xmlGetProp(n, BAD_CAST attr);
    int same = v && strcasecmp((const char *)v, value) == 0;
    xmlFree(v);
    return same;
}

static uint16_t *to_u16(const char *text, int *chars)
{
    size_t n = strlen(text) + 1;
    uint16_t *out = malloc(n * 2);
    *chars = (int)utf8_to_u16(text, out, n);
    return out;
}

/* Identify reports the tags; Read reports them with their fields (SWTT fields once a template is
   loaded). The document's root names the command. */
int ITCRFID_Command(instance *in, const uint16_t *command, int *size, int *valid)
{
    char cmd[256];
    u16_to_utf8(command, cmd, sizeof cmd);
    *size = 0; *valid = 0;
    int read = strncasecmp(cmd, "read", 4) == 0, identify = strncasecmp(cmd, "identify", 8) == 0;
    if (!read && !identify) return -3201;
    if (!in->open) return -3300;
    xmlDocPtr tags = load_tags();
    xmlDocPtr out = xmlNewDoc(BAD_CAST "1.0");
    xmlNodePtr root = xmlNewNode(NULL, BAD_CAST (read ? "Read" : "Identify"));
    xmlDocSetRootElement(out, root);
    xmlNewProp(root, BAD_CAST "Reader", BAD_CAST in->reader);
    int count = 0, result = 0;
    for (xmlNodePtr t = tags ? xmlDocGetRootElement(tags)->children : NULL; t; t = t->next) {
        if (!is_element(t, "Tag")) continue;
        xmlNodePtr tag = xmlAddChild(root, xmlDocCopyNode(t, out, 2));
        int fields = 0;
        for (xmlNodePtr f = read ? t->children : NULL; f; f = f->next) {
            if (!is_element(f, "Field")) continue;
            if (attr_is(f, "Type", "SWTT") && !in->swtt_loaded) { result = -3301; continue; }
            xmlAddChild(tag, xmlDocCopyNode(f, out, 1));
            fields++;
        }
        char n[16];
        snprintf(n, sizeof n, "%d", fields);
        xmlSetProp(tag, BAD_CAST "NrFields", BAD_CAST n);
        count++;
    }
    char n[16];
    snprintf(n, sizeof n, "%d", count);
    xmlNewProp(root, BAD_CAST "TagCount", BAD_CAST n);
    xmlChar *text;
    int len;
    xmlDocDumpMemory(out, &text, &len);
    free(in->xml);
    in->xml = result < 0 ? NULL : to_u16((const char *)text, size);
    xmlFree(text);
    xmlFreeDoc(out);
    if (tags) xmlFreeDoc(tags);
    if (result < 0) { *size = 0; queue_event(in, 2, read ? 8 : 7, result, cmd); return result; }
    *valid = count;
    queue_event(in, 0, read ? 8 : 7, 0, cmd);
    return count;
}

int ITCRFID_GetXMLData(instance *in, uint16_t *buffer, int length)
{
    if (!in->xml) return -3350;
    size_t n = u16len(in->xml);
    if ((size_t)length < n) n = length;
    memcpy(buffer, in->xml, n * 2);
    buffer[n] = 0;
    return 0;
}

/* Applies <WriteTags><Tag ID><Field Type EntryNr|DataStart DataLen DataType>data</Field>... to the
   tags in the field. */
int ITCRFID_Write(instance *in, const uint16_t *xml)
{
    if (!in->open) return -3300;
    size_t n = u16len(xml) * 3 + 1;
    char *text = malloc(n);
    u16_to_utf8(xml, text, n);
    xmlDocPtr delta = xmlReadMemory(text, (int)strlen(text), NULL, NULL, XML_PARSE_NOBLANKS | XML_PARSE_NOERROR | XML_PARSE_NOWARNING);
    free(text);
    if (!delta) return -3002;
    xmlNodePtr root = xmlDocGetRootElement(delta);
    if (!is_element(root, "WriteTags")) { xmlFreeDoc(delta); return -3003; }
    xmlDocPtr tags = load_tags();
    int result = 0, written = 0;
    for (xmlNodePtr d = root->children; d; d = d->next) {
        if (!is_element(d, "Tag")) continue;
        xmlChar *id = xmlGetProp(d, BAD_CAST "ID");
        xmlNodePtr t = tags ? xmlDocGetRootElement(tags)->children : NULL;
        while (t && !(is_element(t, "Tag") && attr_is(t, "ID", (const char *)id))) t = t->next;
        xmlFree(id);
        if (!t) { result = -3351; continue; }
        for (xmlNodePtr df = d->children; df; df = df->next) {
            int swtt = attr_is(df, "Type", "SWTT");
            const char *key = swtt ? "EntryNr" : "DataStart";
            xmlChar *want = xmlGetProp(df, BAD_CAST key);
            xmlNodePtr f = t->children;
            while (f && !(is_element(f, "Field") && attr_is(f, "Type", swtt ? "SWTT" : "Mem") && want && attr_is(f, key, (const char *)want))) f = f->next;
            xmlFree(want);
            if (!f) { result = -3352; continue; }
            xmlChar *data = xmlNodeGetContent(df);
            xmlNodeSetContent(f, data);
            xmlFree(data);
            written++;
        }
    }
    if (written) {
        char path[1024];
        sd_path(TAGS, path, sizeof path);
        xmlSaveFormatFile(path, tags, 1);
    }
    if (tags) xmlFreeDoc(tags);
    xmlFreeDoc(delta);
    queue_event(in, result < 0 ? 2 : 0, 9, result, "");
    return result;
}

int ITCRFID_LoadSWTT(instance *in, const uint16_t *file)
{
    char name[512], path[512];
    u16_to_utf8(file, name, sizeof name);
    sd_unixpath(name, path, sizeof path);
    FILE *f = *path ? fopen(path, "r") : NULL;
    if (!f) return -3304;
    fclose(f);
    in->swtt_loaded = 1;
    queue_event(in, 0, 4, 0, name);
    return 0;
}

void ITCRFID_UnloadSWTT(instance *in) { in->swtt_loaded = 0; }

int ITCRFID_SetAttribute(instance *in, const uint16_t *attribute, const uint16_t *data)
{
    char key[128], value[512];
    u16_to_utf8(attribute, key, sizeof key);
    u16_to_utf8(data, value, sizeof value);
    return sd_set(ATTRIBUTES, key, value) ? 0 : -2;
}

int ITCRFID_GetAttribute(instance *in, const uint16_t *attribute, uint16_t *data)
{
    char key[128], value[512];
    u16_to_utf8(attribute, key, sizeof key);
    if (!sd_get(ATTRIBUTES, key, value, sizeof value)) { data[0] = 0; return -2; }
    utf8_to_u16(value, data, 128);
    return 0;
}

/* Texts of the library's own codes (-2999..-1). */
int ITCRFID_GetErrorString(instance *in, int code, uint16_t *text)
{
    const char *message = code == -1 ? "Reader not found" : code == -2 ? "Unknown attribute" : NULL;
    if (!message) return 0;
    utf8_to_u16(message, text, 128);
    return 1;
}

int ITCRFID_PlaySndFile(const uint16_t *sound)
{
    char name[512], line[600];
    u16_to_utf8(sound, name, sizeof name);
    snprintf(line, sizeof line, "file %s\n", name);
    return sd_append("rfidsounds.txt", line) ? 0 : -1;
}

/* A sound in memory is a WAV image; its RIFF size tells how long it is. */
int ITCRFID_PlaySndMemory(const unsigned char *sound)
{
    if (!sound || memcmp(sound, "RIFF", 4) != 0) return -1;
    char line[64];
    snprintf(line, sizeof line, "memory %u\n", (unsigned)(sound[4] | sound[5] << 8 | sound[6] << 16 | sound[7] << 24) + 8);
    return sd_append("rfidsounds.txt", line) ? 0 : -1;
}

int SetUseScanTrigger(instance *in, int on)
{
    if (!in->open) return -3401;
    return sd_set(ATTRIBUTES, "UseScanTrigger", on ? "1" : "0") ? 0 : -3401;
}

int SetCommTimeOut(instance *in, int seconds)
{
    return sd_seti(ATTRIBUTES, "CommTimeOut", seconds) ? 0 : -3450;
}

/* What the reader reports once it is open: the lines of rfidevents.txt. */
static void reader_events(instance *in)
{
    char *text = sd_read("rfidevents.txt", NULL);
    for (char *line = text; line && *line; ) {
        int type, subsystem, error, used = 0;
        size_t len = strcspn(line, "\n");
        if (sscanf(line, "%d %d %d %n", &type, &subsystem, &error, &used) == 3) {
            char message[256];
            snprintf(message, sizeof message, "%.*s", (int)(len - used), line + used);
            queue_event(in, type, subsystem, error, message);
        }
        line += len + (line[len] ? 1 : 0);
    }
    free(text);
}

void StartDispatcher(instance *in, void *window) { in->running = 1; }

void StopDispatcher(instance *in)
{
    if (!in) return;
    pthread_mutex_lock(&in->lock);
    in->running = 0;
    pthread_cond_broadcast(&in->ready);
    pthread_mutex_unlock(&in->lock);
}

/* Waits up to 100 ms for an event. */
int DispatcherGetData(instance *in, int *type, int *subsystem, int *error, uint16_t *text, int size)
{
    struct timespec until;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_nsec += 100000000;
    if (until.tv_nsec >= 1000000000) { until.tv_sec++; until.tv_nsec -= 1000000000; }
    pthread_mutex_lock(&in->lock);
    while (in->running && !in->queue)
        if (pthread_cond_timedwait(&in->ready, &in->lock, &until) != 0) break;
    event *e = in->running ? in->queue : NULL;
    if (e) in->queue = e->next;
    pthread_mutex_unlock(&in->lock);
    if (!e) return 0;
    *type = e->type; *subsystem = e->subsystem; *error = e->error;
    utf8_to_u16(e->text, text, size);
    free(e);
    return 1;
}

/* ---- XML reader and writer ---- */

typedef struct { xmlDocPtr doc; xmlNodePtr current, last; int end, depth; xmlNodePtr stack[32]; xmlNodePtr tag; } cursor;

static char *utf8_of(const uint16_t *s)
{
    size_t n = u16len(s) * 3 + 1;
    char *out = malloc(n);
    u16_to_utf8(s, out, n);
    return out;
}

static void give(const char *value, uint16_t *data, int max)
{
    utf8_to_u16(value ? value : "", data, max);
}

void XMLreader_OpenDoc(cursor **handle, const uint16_t *xml)
{
    cursor *c = calloc(1, sizeof *c);
    char *text = utf8_of(xml);
    if (*text) c->doc = xmlReadMemory(text, (int)strlen(text), NULL, NULL, XML_PARSE_NOBLANKS | XML_PARSE_NOERROR | XML_PARSE_NOWARNING);
    else c->doc = xmlNewDoc(BAD_CAST "1.0");
    free(text);
    c->current = c->doc ? xmlDocGetRootElement(c->doc) : NULL;
    *handle = c;
}

void XMLreader_CloseDoc(cursor *c)
{
    if (!c) return;
    if (c->doc) xmlFreeDoc(c->doc);
    free(c);
}

int XMLreader_GetElement(cursor *c)
{
    if (!c->current) return 0;
    const char *name = (const char *)c->current->name;
    return strcasecmp(name, "Identify") == 0 ? 1 : strcasecmp(name, "Read") == 0 ? 2 : 0;
}

static void attribute_of(xmlNodePtr n, const uint16_t *attribute, uint16_t *data, int max, int *found)
{
    char *name = utf8_of(attribute);
    xmlChar *v = n ? xmlGetProp(n, BAD_CAST name) : NULL;
    give((const char *)v, data, max);
    *found = v != NULL;
    xmlFree(v);
    free(name);
}

void XMLreader_GetAttribute(cursor *c, const uint16_t *attribute, uint16_t *data, int max)
{
    int found;
    attribute_of(c->current, attribute, data, max, &found);
}

/* The next child of that name after the one found last. */
int XMLreader_FindChildElement(cursor *c, const uint16_t *element)
{
    if (c->end || !c->current) return 0;
    char *name = utf8_of(element);
    xmlNodePtr n = c->last ? c->last->next : c->current->children;
    while (n && !is_element(n, name)) n = n->next;
    free(name);
    if (!n) { c->end = 1; return 0; }
    c->last = n;
    return 1;
}

int XMLreader_GetChildAttribute(cursor *c, const uint16_t *attribute, uint16_t *data, int max)
{
    int found;
    attribute_of(c->end ? NULL : c->last, attribute, data, max, &found);
    return found;
}

void XMLreader_GetChildData(cursor *c, uint16_t *data, int max)
{
    xmlChar *v = c->last && !c->end ? xmlNodeGetContent(c->last) : NULL;
    give((const char *)v, data, max);
    xmlFree(v);
}

void XMLreader_Rewind(cursor *c) { c->last = NULL; c->end = 0; }

void XMLreader_StepIntoElement(cursor *c)
{
    if (!c->last || c->end || c->depth == 32) return;
    c->stack[c->depth++] = c->current;
    c->current = c->last;
    c->last = NULL;
}

void XMLreader_StepOutOfElement(cursor *c)
{
    if (!c->depth) return;
    c->last = c->current;
    c->current = c->stack[--c->depth];
    c->end = 0;
}

void XMLreader_WriteXMLHeader(cursor *c)
{
    c->current = xmlNewNode(NULL, BAD_CAST "WriteTags");
    xmlDocSetRootElement(c->doc, c->current);
}

void XMLreader_WriteXMLAddTag(cursor *c, const uint16_t *id)
{
    char *text = utf8_of(id);
    c->tag = xmlNewChild(c->current, NULL, BAD_CAST "Tag", NULL);
    xmlNewProp(c->tag, BAD_CAST "ID", BAD_CAST text);
    free(text);
}

static xmlNodePtr add_field(cursor *c, const char *type, const uint16_t *data)
{
    char *text = utf8_of(data);
    xmlNodePtr f = xmlNewTextChild(c->tag, NULL, BAD_CAST "Field", BAD_CAST text);
    xmlNewProp(f, BAD_CAST "Type", BAD_CAST type);
    free(text);
    return f;
}

void XMLreader_WriteXMLAddSWTTFieldInfo(cursor *c, int entry, const uint16_t *data)
{
    char n[16];
    snprintf(n, sizeof n, "%d", entry);
    xmlNewProp(add_field(c, "SWTT", data), BAD_CAST "EntryNr", BAD_CAST n);
}

void XMLreader_WriteXMLAddMEMFieldInfo(cursor *c, int start, int len, int type, const uint16_t *data)
{
    char s[16], l[16], t[2] = { (char)type, 0 };
    xmlNodePtr f = add_field(c, "Mem", data);
    snprintf(s, sizeof s, "%d", start);
    snprintf(l, sizeof l, "%d", len);
    xmlNewProp(f, BAD_CAST "DataStart", BAD_CAST s);
    xmlNewProp(f, BAD_CAST "DataLen", BAD_CAST l);
    xmlNewProp(f, BAD_CAST "DataType", BAD_CAST t);
}

static uint16_t *document(cursor *c, int *chars)
{
    xmlChar *text;
    int len;
    xmlDocDumpMemory(c->doc, &text, &len);
    uint16_t *out = to_u16((const char *)text, chars);
    xmlFree(text);
    return out;
}

int GetCurrentDocLen(cursor *c)
{
    int chars;
    free(document(c, &chars));
    return chars;
}

int GetCurrentDoc(cursor *c, uint16_t *data, int max)
{
    int chars;
    uint16_t *doc = document(c, &chars);
    if (chars > max) chars = max;
    memcpy(data, doc, chars * 2);
    data[chars] = 0;
    free(doc);
    return chars;
}
