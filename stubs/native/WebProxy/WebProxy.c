/*
 * Stand-in for WebProxy.dll, the network library through which TORTAVIA.NetView.Agency's AgencyService (StandAloneProtocalProxy)
 * talks straight to the decoders in local mode, written from its caller src/TORTAVIA.NetView.Agency. Mono maps
 * "WebProxy.dll" to libWebProxy.so beside NetView.exe. Each request is one TCP connection to the decoder's
 * address and listen port: the request XML goes out as a 4-byte big-endian length and the bytes, the reply comes
 * back the same way. A reply whose IE_RESULT ErrorCode is not 0 is reported to the callback as that error.
 * The decoder on the other end is the stand-in built from decoder.c (or a real decoder speaking this framing).
 * Only the calls the client makes are here: SendToIP (asynchronous request) and ConnectToServer.
 * Build: gcc -shared -fPIC -O2 -o libWebProxy.so WebProxy.c -lpthread
 */
#include <arpa/inet.h>
#include <netdb.h>
#include <netinet/in.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <unistd.h>

/* the error codes the client turns into text through system_message.xml */
#define WP_OFFLINE   (-1)   /* the decoder cannot be reached (the client shows "decoder offline") */
#define WP_SENDFAIL  (-2)   /* the connection broke while sending or receiving */
#define WP_TIMEOUT   (-3)   /* no reply within the timeout */

typedef void (*AsynMsgCallback)(const char *buf, int len, int handle, void *user, int error);

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static int g_handle = 0;

/* Connects to ip:port; the socket, or -1. */
static int open_socket(const char *ip, int port, int timeoutSeconds)
{
    struct addrinfo hints, *res = NULL;
    char service[16];
    int fd;
    struct timeval tv;
    memset(&hints, 0, sizeof hints);
    hints.ai_family = AF_INET;
    hints.ai_socktype = SOCK_STREAM;
    snprintf(service, sizeof service, "%d", port);
    if (ip == NULL || port <= 0 || getaddrinfo(ip, service, &hints, &res) != 0)
        return -1;
    fd = socket(res->ai_family, res->ai_socktype, res->ai_protocol);
    if (fd >= 0)
    {
        tv.tv_sec = timeoutSeconds > 0 ? timeoutSeconds : 60;
        tv.tv_usec = 0;
        setsockopt(fd, SOL_SOCKET, SO_RCVTIMEO, &tv, sizeof tv);
        setsockopt(fd, SOL_SOCKET, SO_SNDTIMEO, &tv, sizeof tv);
        if (connect(fd, res->ai_addr, res->ai_addrlen) != 0)
        {
            close(fd);
            fd = -1;
        }
    }
    freeaddrinfo(res);
    return fd;
}

static int write_all(int fd, const char *p, int n)
{
    while (n > 0)
    {
        ssize_t w = send(fd, p, (size_t)n, MSG_NOSIGNAL);
        if (w <= 0) return -1;
        p += w;
        n -= (int)w;
    }
    return 0;
}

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

/* ErrorCode of the reply's IE_RESULT element, 0 when it has none. */
static int reply_error(const char *xml)
{
    const char *p = strstr(xml, "<IE_RESULT");
    if (p == NULL) return 0;
    p = strstr(p, "ErrorCode=\"");
    return p == NULL ? 0 : atoi(p + 11);
}

struct request
{
    int fd, handle, timeout, len;
    char *data;
    AsynMsgCallback callback;
    void *user;
};

static void *exchange(void *arg)
{
    struct request *rq = (struct request *)arg;
    unsigned char head[4];
    char *reply = NULL;
    uint32_t n = htonl((uint32_t)rq->len);
    int error = 0, len = 0;
    memcpy(head, &n, 4);
    if (write_all(rq->fd, (const char *)head, 4) != 0 || write_all(rq->fd, rq->data, rq->len) != 0)
        error = WP_SENDFAIL;
    else if (read_all(rq->fd, (char *)head, 4) != 0)
        error = WP_TIMEOUT;
    else
    {
        memcpy(&n, head, 4);
        len = (int)ntohl(n);
        reply = (char *)malloc((size_t)len + 1);
        if (reply == NULL || read_all(rq->fd, reply, len) != 0)
            error = WP_SENDFAIL;
        else
        {
            reply[len] = 0;
            error = reply_error(reply);
        }
    }
    close(rq->fd);
    if (error != 0)
        rq->callback(NULL, 0, rq->handle, rq->user, error);
    else
        rq->callback(reply, len, rq->handle, rq->user, 0);
    free(reply);
    free(rq->data);
    free(rq);
    return NULL;
}

/*
 * Sends a request to the decoder at ip:port; the reply reaches asyncCallback on a worker thread. Returns the
 * request's handle, or WP_OFFLINE (and no callback) when the decoder cannot be reached.
 */
int SendToIP(const char *ip, int port, const char *strData, int nLen, AsynMsgCallback asyncCallback, void *userData, int timeout)
{
    pthread_t thread;
    struct request *rq;
    int fd = open_socket(ip, port, timeout);
    if (fd < 0)
        return WP_OFFLINE;
    rq = (struct request *)calloc(1, sizeof *rq);
    rq->fd = fd;
    rq->timeout = timeout;
    rq->len = (int)strlen(strData);
    if (nLen >= 0 && nLen < rq->len) rq->len = nLen;
    rq->data = (char *)malloc((size_t)rq->len + 1);
    memcpy(rq->data, strData, (size_t)rq->len);
    rq->callback = asyncCallback;
    rq->user = userData;
    pthread_mutex_lock(&g_lock);
    rq->handle = ++g_handle;
    pthread_mutex_unlock(&g_lock);
    if (pthread_create(&thread, NULL, exchange, rq) != 0)
    {
        close(fd);
        free(rq->data);
        free(rq);
        return WP_SENDFAIL;
    }
    pthread_detach(thread);
    return rq->handle;
}

/* Checks that the decoder at ip:port accepts connections: 0, or WP_OFFLINE. */
int ConnectToServer(const char *ip, int port)
{
    int fd = open_socket(ip, port, 5);
    if (fd < 0)
        return WP_OFFLINE;
    close(fd);
    return 0;
}
