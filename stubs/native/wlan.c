/* Stand-in for the WLAN radio's DLLs: 80211api.dll (radio state), 80211pm.dll and ITCSSApi.DLL
   (the profile store). Input in STANDIN_DIR:
   - wlan.txt: Radio=on|off, SSID, MAC and BSSID (aa:bb:cc:dd:ee:ff), Association, AuthMode,
     LinkSpeed, NetworkMode, PowerMode, RSSI, TxPower, Wep, IpAddress, DHCP (0/1), Driver.
     RadioConnect and RadioDisconnect write Radio back; with the radio off the link queries fail.
   - profiles.txt: "Profile/Field=Value" lines for profile fields, "Field=Value" for the global
     ones; ITCSSSetW writes the fields of the XML it gets into it. */
#include "standin.h"
#include <libxml/parser.h>
#include <libxml/tree.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define WLAN "wlan.txt"
#define PROFILES "profiles.txt"
#define ERR_SUCCESS 0u
#define ERR_QUERY_FAILED 0xC0000004u
#define ERR_DATA_ACQ_FAILED 0xC0000019u
#define ERROR_INSUFFICIENT_BUFFER 111
#define ERROR_NOT_FOUND 1168

static int radio_on(void)
{
    char value[16];
    return !sd_get(WLAN, "Radio", value, sizeof value) || strcmp(value, "off") != 0;
}

static unsigned query_int(const char *key, int *out)
{
    char value[64];
    if (!radio_on()) return ERR_QUERY_FAILED;
    if (!sd_get(WLAN, key, value, sizeof value)) return ERR_DATA_ACQ_FAILED;
    *out = (int)strtol(value, NULL, 0);
    return ERR_SUCCESS;
}

static unsigned query_text(const char *key, unsigned char *buf, size_t max, int needs_radio)
{
    char value[300];
    if (needs_radio && !radio_on()) return ERR_QUERY_FAILED;
    if (!sd_get(WLAN, key, value, sizeof value)) return ERR_DATA_ACQ_FAILED;
    size_t len = strlen(value) < max ? strlen(value) : max;
    memcpy(buf, value, len);
    if (len < max) buf[len] = 0; /* a value that fills the buffer (a 32-character SSID) has no end marker */
    return ERR_SUCCESS;
}

/* A MAC address written as six hex bytes, raw into the caller's MAC_ADDR_LEN bytes. */
static unsigned query_mac(const char *key, unsigned char *buf, int needs_radio)
{
    char value[64];
    unsigned b[6];
    if (needs_radio && !radio_on()) return ERR_QUERY_FAILED;
    if (!sd_get(WLAN, key, value, sizeof value) ||
        sscanf(value, "%x:%x:%x:%x:%x:%x", &b[0], &b[1], &b[2], &b[3], &b[4], &b[5]) != 6)
        return ERR_DATA_ACQ_FAILED;
    for (int i = 0; i < 6; i++) buf[i] = (unsigned char)b[i];
    return ERR_SUCCESS;
}

unsigned RadioConnect(void) { return sd_set(WLAN, "Radio", "on") ? ERR_SUCCESS : 0xC0000003u; }
unsigned RadioDisconnect(void) { return sd_set(WLAN, "Radio", "off") ? ERR_SUCCESS : 0xC0000003u; }
unsigned GetAssociationStatus(int *v) { return query_int("Association", v); }
unsigned GetAuthenticationMode(int *v) { return query_int("AuthMode", v); }
unsigned GetLinkSpeed(int *v) { return query_int("LinkSpeed", v); }
unsigned GetNetworkMode(int *v) { return query_int("NetworkMode", v); }
unsigned GetPowerMode(int *v) { return query_int("PowerMode", v); }
unsigned GetRSSI(int *v) { return query_int("RSSI", v); }
unsigned GetTXPower(int *v) { return query_int("TxPower", v); }
unsigned GetWepStatus(int *v) { return query_int("Wep", v); }
unsigned GetBSSID(unsigned char *buf) { return query_mac("BSSID", buf, 1); }
unsigned GetMac(unsigned char *buf) { return query_mac("MAC", buf, 0); }
unsigned GetSSID(unsigned char *buf) { return query_text("SSID", buf, 32, 1); }
unsigned GetRadioIpAddress(unsigned char *buf) { return query_text("IpAddress", buf, 16, 1); }
unsigned GetCurrentDriverName(unsigned char *buf) { return query_text("Driver", buf, 256, 0); }
unsigned isDHCPEnabled(void) { return (unsigned)sd_geti(WLAN, "DHCP", 0); }

/* The profile names: the distinct prefixes of "Profile/Field" keys, in file order. */
int GetProfileNamesMultiSZ(unsigned char *buf, unsigned *count, unsigned *size)
{
    char *text = sd_read(PROFILES, NULL);
    uint16_t names[4096];
    size_t used = 0;
    unsigned n = 0;
    for (char *line = text; line && *line; ) {
        size_t len = strcspn(line, "\n");
        char *slash = memchr(line, '/', len), *eq = memchr(line, '=', len);
        if (slash && (!eq || slash < eq)) {
            char name[256];
            uint16_t wide[256];
            snprintf(name, sizeof name, "%.*s", (int)(slash - line), line);
            size_t w = utf8_to_u16(name, wide, 256);
            int seen = 0;
            for (size_t i = 0; i < used; i += u16len(names + i) + 1)
                if (u16len(names + i) == w && memcmp(names + i, wide, w * 2) == 0) seen = 1;
            if (!seen && used + w + 2 < 4096) {
                memcpy(names + used, wide, (w + 1) * 2);
                used += w + 1;
                n++;
            }
        }
        line += len + (line[len] ? 1 : 0);
    }
    free(text);
    *count = n;
    if (n == 0) { *size = 0; return 0; }
    names[used++] = 0;
    unsigned needed = (unsigned)(used * 2);
    if (!buf || *size < needed) { *size = needed; return ERROR_INSUFFICIENT_BUFFER; }
    memcpy(buf, names, needed);
    *size = needed;
    return 0;
}

int GetField(const uint16_t *field, const uint16_t *profile, unsigned max, uint16_t *value, unsigned *chars)
{
    char key[600], f[256], p[256], v[1024];
    u16_to_utf8(field, f, sizeof f);
    u16_to_utf8(profile, p, sizeof p);
    if (*p) snprintf(key, sizeof key, "%s/%s", p, f);
    else snprintf(key, sizeof key, "%s", f);
    *chars = 0;
    if (!sd_get(PROFILES, key, v, sizeof v)) return ERROR_NOT_FOUND;
    uint16_t wide[1024];
    size_t n = utf8_to_u16(v, wide, 1024);
    *chars = (unsigned)n;
    if (n + 1 > max) return ERROR_INSUFFICIENT_BUFFER;
    memcpy(value, wide, (n + 1) * 2);
    return 0;
}

/* Applies the <Field Name="F">value</Field> elements under node: inside a group with an Instance
   as "Instance/F", else as "F". Gives the count applied, or -1 when one can't be. */
static int apply_fields(xmlNode *node, const char *instance)
{
    int applied = 0;
    for (xmlNode *n = node; n; n = n->next) {
        if (n->type != XML_ELEMENT_NODE) continue;
        int done;
        if (xmlStrcmp(n->name, BAD_CAST "Field") == 0) {
            xmlChar *name = xmlGetProp(n, BAD_CAST "Name"), *value = xmlNodeGetContent(n);
            char key[600];
            snprintf(key, sizeof key, "%s%s%s", instance, *instance ? "/" : "", name ? (char *)name : "");
            done = name && sd_set(PROFILES, key, value ? (char *)value : "") ? 1 : -1;
            xmlFree(name);
            xmlFree(value);
        } else if (xmlStrcmp(n->name, BAD_CAST "Group") == 0) {
            xmlChar *group = xmlGetProp(n, BAD_CAST "Instance");
            done = apply_fields(n->children, group ? (char *)group : "");
            xmlFree(group);
        } else
            done = apply_fields(n->children, instance);
        if (done < 0) return -1;
        applied += done;
    }
    return applied;
}

/* Applies the fields of the setting, an XML document; one that is not well-formed is refused. */
unsigned ITCSSSetW(const uint16_t *data, uint16_t *returned, int *size, int timeout)
{
    static char xml[16384];
    u16_to_utf8(data, xml, sizeof xml);
    xmlDoc *doc = xmlReadMemory(xml, (int)strlen(xml), NULL, NULL, XML_PARSE_NOERROR | XML_PARSE_NOWARNING | XML_PARSE_NONET);
    if (!doc) return 1;
    int applied = apply_fields(xmlDocGetRootElement(doc), "");
    xmlFreeDoc(doc);
    if (applied < 0) return 1;
    if (returned && size && *size > 0) returned[0] = 0;
    return applied ? 0 : 1;
}
