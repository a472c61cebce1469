/*
 * Stand-in for SmsAT.dll, which sends SMS through a GSM modem with AT commands, written from its caller
 * src/MessageLinkageNotify/MessageSendByModem.cs (DLLImportor). Mono maps "SmsAT.dll" to libSmsAT.so
 * beside NetView.exe. There is no modem: each call is appended as one line to the log file named by the
 * environment variable SMS_LOG (default sms.log in the current directory):
 *   InitCommu | ConfigModule | ExitModule
 *   SendMsg to=<number> text=<content>
 * Build: gcc -shared -fPIC -O2 -o libSmsAT.so SmsAT.c
 */
#define LOG_ENV "SMS_LOG"
#define LOG_FILE "sms.log"
#include "../log_line.h"

static int opened;

int InitCommu(void)
{
    log_line("InitCommu");
    opened = 1;
    return 1;
}

/* The lengths are byte counts; the message is sent only after InitCommu and with a number. */
int SendMsg(const char *number, int length, const char *content, int contentLength)
{
    if (!opened || !number || length <= 0)
        return 0;
    log_line("SendMsg to=%.*s text=%.*s", length, number, contentLength, content ? content : "");
    return 1;
}

void ConfigModule(void)
{
    log_line("ConfigModule");
}

int ExitModule(void)
{
    log_line("ExitModule");
    int was = opened;
    opened = 0;
    return was;
}
