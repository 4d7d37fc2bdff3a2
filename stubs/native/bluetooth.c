/* Stand-in for the Bluetooth device-management DLLs pswdm0cdll.dll and Pswdm0cCPL.dll.
   The device catalogue is the XML file whose path ITC_InitializeDeviceUtility gets:
     <Devices><Type Name="..."><Subtype Name="..."><Device Name="..." Default="1" Active="1"
       Bonded="1"><Property Name="DeviceAddress">...</Property></Device></Subtype></Type></Devices>
   ITC_SaveDeviceUtilityChanges writes it back. The devices in range are discovered.xml in
   STANDIN_DIR, in the same form; the control panel keeps its command line in controlpanel.txt.
   A call without a device name acts on the default device (of the subtype, where one is named).
   Results: 0, or a Win32 error code; enumerations answer 259 at their end. */
#include "standin.h"
#include <libxml/parser.h>
#include <libxml/tree.h>
#include <stdio.h>
#include <string.h>

#define OK 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_NOT_READY 21
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_ALREADY_EXISTS 183
#define ERROR_NOT_FOUND 1168
#define ERROR_NETWORK_UNREACHABLE 1231

static xmlDocPtr catalogue;
static char catalogue_path[1024];
static xmlNodePtr cursor_type, cursor_subtype, cursor_device;
static char discovered[64][512];
static int discovered_count;

static int named(xmlNodePtr n, const char *element, const char *name)
{
    if (n->type != XML_ELEMENT_NODE || strcmp((const char *)n->name, element) != 0) return 0;
    if (!name) return 1;
    xmlChar *v = xmlGetProp(n, BAD_CAST "Name");
    int same = v && strcmp((const char *)v, name) == 0;
    xmlFree(v);
    return same;
}

static xmlNodePtr child(xmlNodePtr parent, const char *element, const char *name)
{
    for (xmlNodePtr n = parent ? parent->children : NULL; n; n = n->next)
        if (named(n, element, name)) return n;
    return NULL;
}

static xmlNodePtr next_named(xmlNodePtr n, const char *element)
{
    while (n && !named(n, element, NULL)) n = n->next;
    return n;
}

static xmlNodePtr subtype_of(xmlDocPtr doc, const char *type, const char *subtype)
{
    return doc ? child(child(xmlDocGetRootElement(doc), "Type", type), "Subtype", subtype) : NULL;
}

static int flag(xmlNodePtr n, const char *attr)
{
    xmlChar *v = xmlGetProp(n, BAD_CAST attr);
    int on = v && strcmp((const char *)v, "1") == 0;
    xmlFree(v);
    return on;
}

/* The device of that name in a subtype; with no name, the subtype's default device. */
static xmlNodePtr device_in(xmlNodePtr subtype, const char *name)
{
    for (xmlNodePtr d = subtype ? subtype->children : NULL; d; d = d->next)
        if (named(d, "Device", name) && (name || flag(d, "Default"))) return d;
    return NULL;
}

/* The device of that name anywhere in a document; with no name, the first default device. */
static xmlNodePtr find_device(xmlDocPtr doc, const char *name)
{
    xmlNodePtr root = doc ? xmlDocGetRootElement(doc) : NULL;
    for (xmlNodePtr t = root ? root->children : NULL; t; t = t->next)
        for (xmlNodePtr s = t->children; s; s = s->next) {
            xmlNodePtr d = device_in(s, name);
            if (d) return d;
        }
    return NULL;
}

/* The device in range that has the name of a catalogue device. */
static xmlNodePtr seen_in(xmlDocPtr range, xmlNodePtr d)
{
    xmlChar *name = d ? xmlGetProp(d, BAD_CAST "Name") : NULL;
    xmlNodePtr remote = name ? find_device(range, (const char *)name) : NULL;
    xmlFree(name);
    return remote;
}

static xmlDocPtr in_range(void)
{
    char path[1024];
    sd_path("discovered.xml", path, sizeof path);
    return xmlReadFile(path, NULL, XML_PARSE_NOBLANKS | XML_PARSE_NOERROR | XML_PARSE_NOWARNING);
}

/* Whether a catalogue device is in range. */
static int reachable(xmlNodePtr d)
{
    xmlDocPtr range = in_range();
    int reached = seen_in(range, d) != NULL;
    if (range) xmlFreeDoc(range);
    return reached;
}

static int copy_name(xmlNodePtr n, char *buf, unsigned cch)
{
    if (!n) return ERROR_NO_MORE_ITEMS;
    xmlChar *v = xmlGetProp(n, BAD_CAST "Name");
    snprintf(buf, cch, "%s", v ? (const char *)v : "");
    xmlFree(v);
    return OK;
}

/* Sets each property of one device on another. */
static void copy_properties(xmlNodePtr to, xmlNodePtr from)
{
    for (xmlNodePtr p = from->children; p; p = p->next) {
        if (!named(p, "Property", NULL)) continue;
        xmlChar *name = xmlGetProp(p, BAD_CAST "Name");
        xmlNodePtr old = child(to, "Property", (const char *)name);
        xmlFree(name);
        if (old) { xmlUnlinkNode(old); xmlFreeNode(old); }
        xmlAddChild(to, xmlDocCopyNode(p, to->doc, 1));
    }
}

int ITC_InitializeDeviceUtility(const char *xml)
{
    sd_unixpath(xml, catalogue_path, sizeof catalogue_path);
    if (catalogue) xmlFreeDoc(catalogue);
    catalogue = xmlReadFile(catalogue_path, NULL, XML_PARSE_NOBLANKS | XML_PARSE_NOERROR | XML_PARSE_NOWARNING);
    discovered_count = 0;
    return catalogue ? OK : ERROR_FILE_NOT_FOUND;
}

int ITC_CloseDeviceUtility(void)
{
    if (!catalogue) return ERROR_NOT_READY;
    xmlFreeDoc(catalogue);
    catalogue = NULL;
    return OK;
}

int ITC_SaveDeviceUtilityChanges(void)
{
    if (!catalogue) return ERROR_NOT_READY;
    return xmlSaveFormatFile(catalogue_path, catalogue, 1) < 0 ? ERROR_FILE_NOT_FOUND : OK;
}

int ITC_GetDeviceType(char *buf, unsigned cch, int first)
{
    if (!catalogue) return ERROR_NOT_READY;
    cursor_type = next_named(first ? xmlDocGetRootElement(catalogue)->children : cursor_type ? cursor_type->next : NULL, "Type");
    return copy_name(cursor_type, buf, cch);
}

int ITC_GetDeviceSubtype(const char *type, char *buf, unsigned cch, int first)
{
    if (!catalogue) return ERROR_NOT_READY;
    xmlNodePtr t = child(xmlDocGetRootElement(catalogue), "Type", type);
    if (!t) return ERROR_NOT_FOUND;
    cursor_subtype = next_named(first ? t->children : cursor_subtype ? cursor_subtype->next : NULL, "Subtype");
    return copy_name(cursor_subtype, buf, cch);
}

int ITC_GetDevice(const char *type, const char *subtype, char *buf, unsigned cch, int first)
{
    if (!catalogue) return ERROR_NOT_READY;
    xmlNodePtr s = subtype_of(catalogue, type, subtype);
    if (!s) return ERROR_NOT_FOUND;
    cursor_device = next_named(first ? s->children : cursor_device ? cursor_device->next : NULL, "Device");
    return copy_name(cursor_device, buf, cch);
}

/* Discovery ends at once: the devices of that type and subtype in discovered.xml. */
int ITC_DiscoverDevices(const char *type, const char *subtype, const char *done, int lparam)
{
    if (!catalogue) return ERROR_NOT_READY;
    xmlDocPtr range = in_range();
    xmlNodePtr s = subtype_of(range, type, subtype);
    discovered_count = 0;
    for (xmlNodePtr d = next_named(s ? s->children : NULL, "Device");
         d && discovered_count < 64; d = next_named(d->next, "Device"))
        copy_name(d, discovered[discovered_count++], 512);
    if (range) xmlFreeDoc(range);
    return OK;
}

int ITC_GetDiscoveredDevice(char *buf, unsigned cch, int first)
{
    static int next;
    if (first) next = 0;
    if (next >= discovered_count) return ERROR_NO_MORE_ITEMS;
    snprintf(buf, cch, "%s", discovered[next++]);
    return OK;
}

/* Adds a device to a subtype; a device in range brings its properties along. */
int ITC_AddDevice(const char *type, const char *subtype, const char *name)
{
    if (!catalogue) return ERROR_NOT_READY;
    xmlNodePtr s = subtype_of(catalogue, type, subtype);
    if (!s) return ERROR_NOT_FOUND;
    if (child(s, "Device", name)) return ERROR_ALREADY_EXISTS;
    xmlNodePtr d = xmlNewChild(s, NULL, BAD_CAST "Device", NULL);
    xmlNewProp(d, BAD_CAST "Name", BAD_CAST name);
    xmlDocPtr range = in_range();
    xmlNodePtr seen = find_device(range, name);
    if (seen) copy_properties(d, seen);
    if (range) xmlFreeDoc(range);
    return OK;
}

int ITC_RemoveDevice(const char *type, const char *subtype, const char *name)
{
    if (!catalogue) return ERROR_NOT_READY;
    xmlNodePtr d = device_in(subtype_of(catalogue, type, subtype), name);
    if (!d) return ERROR_NOT_FOUND;
    xmlUnlinkNode(d);
    xmlFreeNode(d);
    return OK;
}

int ITC_CheckDevice(const char *name)
{
    if (!catalogue) return ERROR_NOT_READY;
    return find_device(catalogue, name) ? OK : ERROR_NOT_FOUND;
}

/* A configured device passes its test when it is in range. */
int ITC_TestDevice(const char *type, const char *subtype, const char *name)
{
    if (!catalogue) return ERROR_NOT_READY;
    xmlNodePtr d = device_in(subtype_of(catalogue, type, subtype), name);
    if (!d) return ERROR_NOT_FOUND;
    return reachable(d) ? OK : ERROR_NETWORK_UNREACHABLE;
}

/* Marks one device of a subtype with the attribute and clears it on the others. */
static int mark(const char *type, const char *subtype, const char *name, const char *attr)
{
    if (!catalogue) return ERROR_NOT_READY;
    xmlNodePtr s = subtype_of(catalogue, type, subtype), chosen = device_in(s, name);
    if (!chosen) return ERROR_NOT_FOUND;
    for (xmlNodePtr d = s->children; d; d = d->next)
        if (named(d, "Device", NULL)) xmlSetProp(d, BAD_CAST attr, BAD_CAST (d == chosen ? "1" : "0"));
    return OK;
}

int ITC_SetDefaultDevice(const char *type, const char *subtype, const char *name) { return mark(type, subtype, name, "Default"); }
int ITC_SetActiveDevice(const char *type, const char *subtype, const char *name) { return mark(type, subtype, name, "Active"); }

int ITC_GetDefaultDevice(const char *type, const char *subtype, char *buf, unsigned cch)
{
    if (!catalogue) return ERROR_NOT_READY;
    xmlNodePtr s = subtype_of(catalogue, type, subtype);
    for (xmlNodePtr d = s ? s->children : NULL; d; d = d->next)
        if (named(d, "Device", NULL) && flag(d, "Default")) return copy_name(d, buf, cch);
    return ERROR_NOT_FOUND;
}

static void set_property(xmlNodePtr d, const char *property, const char *value)
{
    xmlNodePtr p = child(d, "Property", property);
    if (p) xmlNodeSetContent(p, BAD_CAST value);
    else xmlNewProp(xmlNewTextChild(d, NULL, BAD_CAST "Property", BAD_CAST value), BAD_CAST "Name", BAD_CAST property);
}

/* Picks the first configured device of the subtype that is in range as default and active, with
   the protocol of the device discovered. */
int ITC_AutoSelectDevice(const char *type, const char *subtype)
{
    if (!catalogue) return ERROR_NOT_READY;
    xmlNodePtr s = subtype_of(catalogue, type, subtype), d, remote = NULL;
    xmlDocPtr range = in_range();
    for (d = next_named(s ? s->children : NULL, "Device"); d && !(remote = seen_in(range, d)); d = next_named(d->next, "Device"))
        ;
    xmlNodePtr protocol = child(remote, "Property", "Protocol");
    xmlChar *v = protocol ? xmlNodeGetContent(protocol) : NULL;
    if (v) set_property(d, "Protocol", (const char *)v);
    xmlFree(v);
    if (range) xmlFreeDoc(range);
    char name[512];
    if (copy_name(d, name, sizeof name) != OK) return ERROR_NOT_FOUND;
    mark(type, subtype, name, "Default");
    return mark(type, subtype, name, "Active");
}

int ITC_GetDeviceProperty(const char *name, const char *property, char *buf, unsigned cch)
{
    if (!catalogue) return ERROR_NOT_READY;
    xmlNodePtr p = child(find_device(catalogue, name), "Property", property);
    if (!p) return ERROR_NOT_FOUND;
    xmlChar *v = xmlNodeGetContent(p);
    snprintf(buf, cch, "%s", v ? (const char *)v : "");
    xmlFree(v);
    return OK;
}

int ITC_SetDeviceProperty(const char *name, const char *property, const char *value)
{
    if (!catalogue) return ERROR_NOT_READY;
    xmlNodePtr d = find_device(catalogue, name);
    if (!d) return ERROR_NOT_FOUND;
    set_property(d, property, value);
    return OK;
}

/* Reads the properties from the device in range into the catalogue, or sends them to it. */
static int exchange(const char *name, int send)
{
    if (!catalogue) return ERROR_NOT_READY;
    xmlNodePtr d = find_device(catalogue, name);
    if (!d) return ERROR_NOT_FOUND;
    xmlDocPtr range = in_range();
    xmlNodePtr remote = seen_in(range, d);
    int result = remote ? OK : ERROR_NETWORK_UNREACHABLE;
    if (remote && send) {
        char path[1024];
        copy_properties(remote, d);
        sd_path("discovered.xml", path, sizeof path);
        xmlSaveFormatFile(path, range, 1);
    } else if (remote) copy_properties(d, remote);
    if (range) xmlFreeDoc(range);
    return result;
}

int ITC_ReadDeviceProperties(const char *name) { return exchange(name, 0); }
int ITC_SendDeviceProperties(const char *name) { return exchange(name, 1); }

/* A device whose Authentication property is 1 needs a bond until it is bonded. */
int ITC_IsBondWithDeviceNeeded(const char *name)
{
    xmlNodePtr d = find_device(catalogue, name);
    if (!d || flag(d, "Bonded")) return 0;
    xmlNodePtr p = child(d, "Property", "Authentication");
    xmlChar *v = p ? xmlNodeGetContent(p) : NULL;
    int needed = v && strcmp((const char *)v, "1") == 0;
    xmlFree(v);
    return needed;
}

/* Bonds with a configured device that is in range. */
int ITC_BondWithDevice(const char *name)
{
    if (!catalogue) return ERROR_NOT_READY;
    xmlNodePtr d = find_device(catalogue, name);
    if (!d) return ERROR_NOT_FOUND;
    if (!reachable(d)) return ERROR_NETWORK_UNREACHABLE;
    xmlSetProp(d, BAD_CAST "Bonded", BAD_CAST "1");
    return OK;
}

/* Pswdm0cCPL.dll: the control panel, which here only keeps the command line it got. */
int ITC_DeviceUtility(const char *cmdline)
{
    return sd_write("controlpanel.txt", cmdline ? cmdline : "", cmdline ? strlen(cmdline) : 0) ? OK : ERROR_NOT_READY;
}
