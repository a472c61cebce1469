/*
 * Stand-in for SmsCfg.dll, the SMS modem module that takes alarm records, written from its declarations in
 * src/MessageLinkageNotify/MessageSendByModem.cs (DLLImportor; the program declares it but sends
 * through SmsAT.dll). Mono maps "SmsCfg.dll" to libSmsCfg.so beside NetView.exe. There is no modem: each
 * call is appended as one line to the log file named by the environment variable SMS_LOG (default
 * sms.log in the current directory):
 *   SmsCfg.InitModule | SmsCfg.ConfigModule | SmsCfg.ExitModule
 *   DealAlarmEventEx to=<devicebp> device=<devicename> clear=<0|1> time=<yyyy-mm-dd hh:mm:ss>
 * Build: gcc -shared -fPIC -O2 -o libSmsCfg.so SmsCfg.c
 */
#include <stdint.h>
#define LOG_ENV "SMS_LOG"
#define LOG_FILE "sms.log"
#include "../log_line.h"

typedef struct { uint16_t year, month, dayofweek, day, hour, minute, second, milliseconds; } SYSTEMTIME_T;

/* ModemMessage (LayoutKind.Sequential, CharSet.Ansi). */
typedef struct {
    int32_t isclear;
    SYSTEMTIME_T timealarm;
    SYSTEMTIME_T timeClear;
    char devicename[51];
    char devicebp[21];
} MODEMMESSAGE;

static int inited;

int InitModule(void)
{
    log_line("SmsCfg.InitModule");
    inited = 1;
    return 1;
}

int DealAlarmEventEx(MODEMMESSAGE message)
{
    if (!inited)
        return 0;
    SYSTEMTIME_T *t = message.isclear == 1 ? &message.timeClear : &message.timealarm;
    log_line("DealAlarmEventEx to=%.21s device=%.51s clear=%d time=%04u-%02u-%02u %02u:%02u:%02u",
             message.devicebp, message.devicename, message.isclear,
             t->year, t->month, t->day, t->hour, t->minute, t->second);
    return 1;
}

void ConfigModule(void)
{
    log_line("SmsCfg.ConfigModule");
}

int ExitModule(void)
{
    log_line("SmsCfg.ExitModule");
    int was = inited;
    inited = 0;
    return was;
}
