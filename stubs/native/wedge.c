/* Stand-in for the virtual wedge library itc50.DLL (UTF-16 strings): each scanner's wedge
   settings are kept in wedge.txt in STANDIN_DIR as "<scanner>.<setting>=value". */
#include "standin.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define E_NAME ((int)0xC14E0000)

/* The key of a setting of a scanner; only "default" and "ExtScanner" exist. */
static int key(const uint16_t *device, const char *setting, char *out, size_t n)
{
    char name[64];
    u16_to_utf8(device, name, sizeof name);
    if (strcmp(name, "default") != 0 && strcmp(name, "ExtScanner") != 0) return 0;
    snprintf(out, n, "%s.%s", name, setting);
    return 1;
}

static int set(const uint16_t *device, const char *setting, const char *value)
{
    char k[128];
    if (!key(device, setting, k, sizeof k)) return E_NAME;
    return sd_set("wedge.txt", k, value) ? 0 : -1;
}

static int set_text(const uint16_t *device, const char *setting, const uint16_t *value)
{
    char v[512];
    if (!value) return -5;
    u16_to_utf8(value, v, sizeof v);
    return set(device, setting, v);
}

static int get_text(const uint16_t *device, const char *setting, uint16_t *value)
{
    char k[128], v[512] = "";
    if (!key(device, setting, k, sizeof k)) return E_NAME;
    sd_get("wedge.txt", k, v, sizeof v);
    utf8_to_u16(v, value, 128);
    return 0;
}

int ITCWedgeEnable(const uint16_t *device) { return set(device, "Enabled", "1"); }
int ITCWedgeDisable(const uint16_t *device) { return set(device, "Enabled", "0"); }
int ITCWedgeIsEnabled(const uint16_t *device, int *enabled)
{
    char k[128];
    if (!key(device, "Enabled", k, sizeof k)) return E_NAME;
    *enabled = sd_geti("wedge.txt", k, 0);
    return 0;
}
int ITCWedgeSetDataGrid(const uint16_t *device, const uint16_t *grid) { return set_text(device, "DataGrid", grid); }
int ITCWedgeGetDataGrid(const uint16_t *device, uint16_t *grid) { return get_text(device, "DataGrid", grid); }
int ITCWedgeSetPreamble(const uint16_t *device, const uint16_t *text) { return set_text(device, "Preamble", text); }
int ITCWedgeGetPreamble(const uint16_t *device, uint16_t *text) { return get_text(device, "Preamble", text); }
int ITCWedgeSetPostamble(const uint16_t *device, const uint16_t *text) { return set_text(device, "Postamble", text); }
int ITCWedgeGetPostamble(const uint16_t *device, uint16_t *text) { return get_text(device, "Postamble", text); }
int ITCWedgeSetCodePage(const uint16_t *device, unsigned page) { char v[16]; snprintf(v, sizeof v, "%u", page); return set(device, "CodePage", v); }
int ITCWedgeGetCodePage(const uint16_t *device, unsigned *page)
{
    char k[128];
    if (!key(device, "CodePage", k, sizeof k)) return E_NAME;
    *page = (unsigned)sd_geti("wedge.txt", k, 0);
    return 0;
}
