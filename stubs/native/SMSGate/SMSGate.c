/*
 * Stand-in for SMSGate.dll, the client of an operator's SMS gateway (an HTTP service), written from its
 * caller src/MessageLinkageNotify/MessageSendByModem.cs (DLLImportor). Mono maps "SMSGate.dll" to
 * libSMSGate.so beside NetView.exe. No gateway is reached: each call is appended as one line to the log
 * file named by the environment variable SMS_LOG (default sms.log in the current directory):
 *   InitSendDll url=<url> company=<id> port=<port>
 *   SMSSend from=<corporator> to=<phone> text=<content>
 * Build: gcc -shared -fPIC -O2 -o libSMSGate.so SMSGate.c
 */
#define LOG_ENV "SMS_LOG"
#define LOG_FILE "sms.log"
#include "../log_line.h"

static int inited;

/* Returns 0 on success. The password is not written to the log. */
int InitSendDll(const char *url, const char *companyId, const char *companyPassword, unsigned int port)
{
    (void)companyPassword;
    log_line("InitSendDll url=%s company=%s port=%u", url ? url : "", companyId ? companyId : "", port);
    inited = 1;
    return 0;
}

/* Returns 0 when the message was accepted, -1 before InitSendDll or without a number. */
int SMSSend(const char *corporatorId, const char *phoneNo, const char *content)
{
    if (!inited || !phoneNo || !*phoneNo)
        return -1;
    log_line("SMSSend from=%s to=%s text=%s", corporatorId ? corporatorId : "", phoneNo, content ? content : "");
    return 0;
}
