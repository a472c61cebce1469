/*
 * Stand-in for the network video decoders that the client drives in local mode through WebProxy (libWebProxy.so,
 * built from WebProxy.c beside this file): one process serving one decoder per listen port on this machine
 * (127.0.0.1). It answers the decoder messages of VGAOpration, VideoWallPlay and TORTAVIA.NetView.AddIn from what earlier messages set, as the CMS
 * stand-in does for the server mode: per decode channel what it plays (SetDecodeConfig, decodeControl,
 * GetDecodeState), the split of each output (BindPuChannels, UnBindPuChannel) and its VGA layout (LayoutChange).
 * The state lives as long as the process. Each request is one connection: a 4-byte big-endian length and the
 * XML, answered the same way. Every request is also printed on standard output, one line each.
 * Start: wpdecoder PORT[:vga] ...   (for example "wpdecoder 3000 3001:vga"; vga makes OnWallType 1)
 * Build: gcc -O2 -o wpdecoder decoder.c
 */
#include <arpa/inet.h>
#include <netinet/in.h>
#include <poll.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <unistd.h>

/* the codes of the CMS stand-in, with texts in system_message.xml */
#define E_UNSUPPORTED (-1006)
#define E_NOTFOUND    (-1007)
#define E_BADREQUEST  (-1009)

#define MAXPORTS 16
#define MAXITEMS 512
#define TEXT 256

typedef struct
{
    int port, used;
    char channel[16], decType[4], decState[8], sound[4], puId[TEXT], puIp[TEXT], puPort[16], videoed[16],
         cameraId[TEXT], filename[TEXT], fileSize[32], percent[8], speed[8], state[4];
} channel_t;

typedef struct { int port, used; char output[16], channels[TEXT], layoutid[TEXT], sub[16], desc[TEXT]; } output_t;

static int g_ports[MAXPORTS], g_vga[MAXPORTS], g_fds[MAXPORTS], g_count;
static channel_t g_channels[MAXITEMS];
static output_t g_bindings[MAXITEMS], g_layouts[MAXITEMS];

/* ---- reading the request ---- */

/* The value of name in the first <parameters>: its attribute, else the text of its child element. */
static int param(const char *xml, const char *name, char *out, size_t size)
{
    const char *p = strstr(xml, "<parameters"), *end, *q;
    char key[64];
    size_t n;
    out[0] = 0;
    if (p == NULL) return 0;
    end = strchr(p, '>');
    snprintf(key, sizeof key, " %s=\"", name);
    q = strstr(p, key);
    if (q != NULL && end != NULL && q < end)
    {
        q += strlen(key);
        end = strchr(q, '"');
    }
    else
    {
        snprintf(key, sizeof key, "<%s", name);
        for (q = strstr(p, key); q != NULL; q = strstr(q + 1, key))
        {
            char c = q[strlen(key)];
            if (c == ' ' || c == '>') break;
        }
        if (q == NULL || (q = strchr(q, '>')) == NULL || q[-1] == '/') return 0;
        q++;
        end = strchr(q, '<');
    }
    if (end == NULL) return 0;
    n = (size_t)(end - q);
    if (n >= size) n = size - 1;
    memcpy(out, q, n);
    out[n] = 0;
    while (n > 0 && (out[n - 1] == ' ' || out[n - 1] == '\r' || out[n - 1] == '\n')) out[--n] = 0;
    while (out[0] == ' ') memmove(out, out + 1, strlen(out));
    return out[0] != 0;
}

static int number(const char *s)
{
    char *e;
    long v = strtol(s, &e, 10);
    return (*s == 0 || *e != 0 || v < 1) ? -1 : (int)v;
}

/* ---- the reply ---- */

typedef struct { char *buf; size_t len, cap; } reply_t;

static void put(reply_t *r, const char *fmt, ...)
{
    va_list ap;
    int n;
    for (;;)
    {
        va_start(ap, fmt);
        n = vsnprintf(r->buf + r->len, r->cap - r->len, fmt, ap);
        va_end(ap);
        if (n >= 0 && (size_t)n < r->cap - r->len) break;
        r->cap = r->cap * 2 + (size_t)n + 64;
        r->buf = (char *)realloc(r->buf, r->cap);
    }
    r->len += (size_t)n;
}

/* attribute name="value", the value escaped for XML */
static void attr(reply_t *r, const char *name, const char *value)
{
    const char *p;
    put(r, " %s=\"", name);
    for (p = value; *p; p++)
    {
        switch (*p)
        {
            case '&': put(r, "&amp;"); break;
            case '<': put(r, "&lt;"); break;
            case '>': put(r, "&gt;"); break;
            case '"': put(r, "&quot;"); break;
            default: put(r, "%c", *p);
        }
    }
    put(r, "\"");
}

/* ---- state ---- */

static channel_t *find_channel(int port, const char *channel, int create)
{
    int i, free_slot = -1;
    for (i = 0; i < MAXITEMS; i++)
    {
        if (g_channels[i].used && g_channels[i].port == port && strcmp(g_channels[i].channel, channel) == 0)
            return &g_channels[i];
        if (!g_channels[i].used && free_slot < 0) free_slot = i;
    }
    if (!create || free_slot < 0) return NULL;
    memset(&g_channels[free_slot], 0, sizeof(channel_t));
    g_channels[free_slot].used = 1;
    g_channels[free_slot].port = port;
    snprintf(g_channels[free_slot].channel, sizeof g_channels[free_slot].channel, "%s", channel);
    return &g_channels[free_slot];
}

static output_t *find_output(output_t *set, int port, const char *output, int create)
{
    int i, free_slot = -1;
    for (i = 0; i < MAXITEMS; i++)
    {
        if (set[i].used && set[i].port == port && strcmp(set[i].output, output) == 0)
            return &set[i];
        if (!set[i].used && free_slot < 0) free_slot = i;
    }
    if (!create || free_slot < 0) return NULL;
    memset(&set[free_slot], 0, sizeof(output_t));
    set[free_slot].used = 1;
    set[free_slot].port = port;
    snprintf(set[free_slot].output, sizeof set[free_slot].output, "%s", output);
    return &set[free_slot];
}

/* the bound output whose split shows the given channel, or NULL */
static output_t *find_split(int port, const char *channel)
{
    char list[TEXT + 2], item[20];
    int i;
    snprintf(item, sizeof item, ",%s,", channel);
    for (i = 0; i < MAXITEMS; i++)
    {
        if (!g_bindings[i].used || g_bindings[i].port != port) continue;
        snprintf(list, sizeof list, ",%s,", g_bindings[i].channels);
        if (strstr(list, item) != NULL) return &g_bindings[i];
    }
    return NULL;
}

#define COPY(field, name) param(xml, name, c->field, sizeof c->field)

/* Answers one request of the decoder on port (vga: its OnWallType); the error code, or 0 with tables in body. */
static int handle(const char *xml, int port, int vga, const char *type, reply_t *body)
{
    char channel[16], cmd[32], value[TEXT];
    channel_t *c;
    output_t *o;
    if (strcmp(type, "GetDecodeState") == 0)
    {
        put(body, "<OnWallType value=\"%d\" />", vga);
        param(xml, "channel", channel, sizeof channel);
        c = find_channel(port, channel, 0);
        if (c == NULL) return 0;                      /* never played: vacant */
        put(body, "<parameters");
        attr(body, "decType", c->decType); attr(body, "decState", c->decState); attr(body, "sound", c->sound);
        put(body, " />");
        if (strcmp(c->decType, "1") == 0)
        {
            put(body, "<filereplay");
            attr(body, "filename", c->filename); attr(body, "fileSize", c->fileSize); attr(body, "percent", c->percent);
            attr(body, "speed", c->speed); attr(body, "state", c->state); attr(body, "puId", c->puId);
            attr(body, "CameraID", c->cameraId); attr(body, "puIp", c->puIp); attr(body, "puPort", c->puPort);
            attr(body, "cameraPort", c->videoed);
            put(body, " />");
        }
        else
        {
            put(body, "<realplay");
            attr(body, "puId", c->puId); attr(body, "channel", c->videoed); attr(body, "puIp", c->puIp); attr(body, "puPort", c->puPort);
            put(body, " />");
        }
        return 0;
    }
    if (strcmp(type, "SetDecodeConfig") == 0)
    {
        param(xml, "channel", channel, sizeof channel);
        if (number(channel) < 0 || !param(xml, "puIp", value, sizeof value) || !param(xml, "videoed", value, sizeof value))
            return E_BADREQUEST;
        c = find_channel(port, channel, 1);
        if (c == NULL) return E_UNSUPPORTED;
        COPY(puId, "puId"); COPY(puIp, "puIp"); COPY(puPort, "puPort"); COPY(videoed, "videoed");
        COPY(cameraId, "cameraId"); COPY(filename, "filename"); COPY(fileSize, "fileSize");
        param(xml, "decType", value, sizeof value);
        strcpy(c->decType, strcmp(value, "1") == 0 ? "1" : "0");
        strcpy(c->decState, "0"); strcpy(c->sound, "0"); strcpy(c->percent, "0"); strcpy(c->speed, "0"); strcpy(c->state, "0");
        return 0;
    }
    if (strcmp(type, "decodeControl") == 0)
    {
        param(xml, "channel", channel, sizeof channel);
        param(xml, "cmd", cmd, sizeof cmd);
        param(xml, "param", value, sizeof value);
        c = find_channel(port, channel, 0);
        if (c == NULL) return E_NOTFOUND;
        if (strcmp(cmd, "PLAY") == 0 || strcmp(cmd, "RESTART") == 0) { strcpy(c->decState, "0"); strcpy(c->state, "0"); }
        else if (strcmp(cmd, "STOP") == 0) { strcpy(c->decState, "-1"); strcpy(c->state, "2"); }
        else if (strcmp(cmd, "PAUSE") == 0)
        {
            if (strcmp(c->decType, "1") != 0) return E_UNSUPPORTED;
            strcpy(c->state, "1");
        }
        else if (strcmp(cmd, "SEEK") == 0)
        {
            int percent = atoi(value);
            if (strcmp(c->decType, "1") != 0 || value[0] == 0 || percent < 0 || percent > 100) return E_BADREQUEST;
            snprintf(c->percent, sizeof c->percent, "%d", percent);
        }
        else if (strcmp(cmd, "SPEED") == 0)
        {
            if (strcmp(c->decType, "1") != 0 || value[0] == 0) return E_BADREQUEST;
            snprintf(c->speed, sizeof c->speed, "%d", atoi(value));
            put(body, "<Speed Value=\"%s\" />", c->speed);
        }
        else if (strcmp(cmd, "PLAYSOUND") == 0) strcpy(c->sound, "1");
        else if (strcmp(cmd, "STOPSOUND") == 0) strcpy(c->sound, "0");
        else return E_UNSUPPORTED;
        return 0;
    }
    if (strcmp(type, "BindPuChannels") == 0)
    {
        char list[TEXT] = "";
        const char *p;
        int count = 0;
        param(xml, "OutputChannel", channel, sizeof channel);
        if (number(channel) < 0) return E_BADREQUEST;
        for (p = strstr(xml, "<Channel"); p != NULL; p = strstr(p + 1, "<Channel"))
        {
            const char *v = strchr(p, '>');
            if (v == NULL || v[-1] == '/') return E_BADREQUEST;
            snprintf(value, sizeof value, "%.*s", (int)strcspn(v + 1, "<"), v + 1);
            if (number(value) < 0) return E_BADREQUEST;
            if (strlen(list) + strlen(value) + 2 < sizeof list)
            {
                if (count++ > 0) strcat(list, ",");
                strcat(list, value);
            }
        }
        if (count < 2) return E_BADREQUEST;
        o = find_output(g_bindings, port, channel, 1);
        if (o == NULL) return E_UNSUPPORTED;
        snprintf(o->channels, sizeof o->channels, "%s", list);
        return 0;
    }
    if (strcmp(type, "UnBindPuChannel") == 0)
    {
        param(xml, "OutputChannel", channel, sizeof channel);
        o = find_output(g_bindings, port, channel, 0);
        /* a channel of a split: the request of the split's own output that follows ends it */
        if (o == NULL) return find_split(port, channel) != NULL ? 0 : E_NOTFOUND;
        o->used = 0;
        return 0;
    }
    if (strcmp(type, "LayoutChange") == 0)
    {
        param(xml, "channel", channel, sizeof channel);
        param(xml, "action", value, sizeof value);
        o = find_output(g_layouts, port, channel, 0);
        if (strcmp(value, "escape") == 0)
        {
            if (o == NULL) return E_NOTFOUND;
            o->used = 0;
            return 0;
        }
        if (channel[0] == 0 || !param(xml, "layoutid", value, sizeof value)) return E_BADREQUEST;
        if (o == NULL) o = find_output(g_layouts, port, channel, 1);
        if (o == NULL) return E_UNSUPPORTED;
        snprintf(o->layoutid, sizeof o->layoutid, "%s", value);
        param(xml, "SubUnitCount", o->sub, sizeof o->sub);
        param(xml, "LayoutDescription", o->desc, sizeof o->desc);
        return 0;
    }
    return E_UNSUPPORTED;
}

/* ---- the connections ---- */

static int read_all(int fd, char *p, int n)
{
    while (n > 0)
    {
        ssize_t r = recv(fd, p, (size_t)n, 0);
        if (r <= 0) return -1;
        p += r;
        n -= (int)r;
    }
    return 0;
}

static void serve(int fd, int port, int vga)
{
    unsigned char head[4];
    uint32_t n;
    int len, error;
    char *xml, type[64] = "";
    const char *t;
    reply_t body = { NULL, 0, 0 }, reply = { NULL, 0, 0 };
    struct timeval tv = { 5, 0 };
    setsockopt(fd, SOL_SOCKET, SO_RCVTIMEO, &tv, sizeof tv);
    if (read_all(fd, (char *)head, 4) != 0) return;   /* a connection test (ConnectToServer) */
    memcpy(&n, head, 4);
    len = (int)ntohl(n);
    if (len < 0 || len > 1 << 20) return;
    xml = (char *)malloc((size_t)len + 1);
    if (read_all(fd, xml, len) != 0) { free(xml); return; }
    xml[len] = 0;
    t = strstr(xml, "Message_Type=\"");
    if (t != NULL) snprintf(type, sizeof type, "%.*s", (int)strcspn(t + 14, "\""), t + 14);
    put(&body, "%s", "");
    error = handle(xml, port, vga, type, &body);
    put(&reply, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Message><Header Message_Type=\"%s\" /><IE_RESULT ErrorCode=\"%d\" />%s</Message>",
        type, error, error == 0 ? body.buf : "");
    printf("%d %s %d\n", port, type[0] ? type : "?", error);
    fflush(stdout);
    n = htonl((uint32_t)reply.len);
    memcpy(head, &n, 4);
    send(fd, head, 4, MSG_NOSIGNAL);
    send(fd, reply.buf, reply.len, MSG_NOSIGNAL);
    free(xml);
    free(body.buf);
    free(reply.buf);
}

int main(int argc, char **argv)
{
    struct pollfd fds[MAXPORTS];
    int i, one = 1;
    for (i = 1; i < argc && g_count < MAXPORTS; i++)
    {
        struct sockaddr_in a;
        int port = atoi(argv[i]), fd;
        if (port <= 0) { fprintf(stderr, "usage: wpdecoder PORT[:vga] ...\n"); return 2; }
        fd = socket(AF_INET, SOCK_STREAM, 0);
        setsockopt(fd, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
        memset(&a, 0, sizeof a);
        a.sin_family = AF_INET;
        a.sin_port = htons((uint16_t)port);
        a.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
        if (bind(fd, (struct sockaddr *)&a, sizeof a) != 0 || listen(fd, 16) != 0) { perror("wpdecoder"); return 1; }
        g_ports[g_count] = port;
        g_vga[g_count] = strstr(argv[i], ":vga") != NULL;
        g_fds[g_count++] = fd;
    }
    if (g_count == 0) { fprintf(stderr, "usage: wpdecoder PORT[:vga] ...\n"); return 2; }
    for (;;)
    {
        for (i = 0; i < g_count; i++) { fds[i].fd = g_fds[i]; fds[i].events = POLLIN; fds[i].revents = 0; }
        if (poll(fds, (nfds_t)g_count, -1) < 0) continue;
        for (i = 0; i < g_count; i++)
        {
            if (fds[i].revents & POLLIN)
            {
                int c = accept(g_fds[i], NULL, NULL);
                if (c >= 0) { serve(c, g_ports[i], g_vga[i]); close(c); }
            }
        }
    }
}
