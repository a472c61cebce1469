/*
 * Stand-in for alarmbox.dll, the driver of the sound-and-light alarm box (a serial device), written from
 * its caller src/AlarmBoxLinkageNotify/AlarmBox.cs. Mono maps "alarmbox.dll" to libalarmbox.so beside
 * NetView.exe. There is no device: each call is appended as one line to the log file named by the
 * environment variable ALARMBOX_LOG (default alarmbox.log in the current directory), so a test can read
 * what the box was told:
 *   InitModule | ExitModule | ConfigModule
 *   DealAlarmEvent event=<n> alarm=<low>,<middle>,<high> confirm=<low>,<middle>,<high> total=<..> level=<n> device=<name>
 * Build: gcc -shared -fPIC -O2 -o libalarmbox.so alarmbox.c
 */
#include <stdint.h>
#include <string.h>
#define LOG_ENV "ALARMBOX_LOG"
#define LOG_FILE "alarmbox.log"
#include "../log_line.h"

#pragma pack(push, 1)
typedef struct { uint16_t year, month, dayofweek, day, hour, minute, second, milliseconds; } SYSTEMTIME_T;
typedef struct { uint8_t subdevice_id; uint16_t mete_type; } MID;
typedef struct { uint32_t total, alarm, confirm; } COUNTINFO;
typedef struct { COUNTINFO level[3]; char bp[13]; } SYSALARMCOUNT;
typedef struct {
    uint32_t msgno, sn;
    uint16_t officeid;
    char officename[31];
    uint32_t deviceid;
    char devicename[51];
    uint8_t devicetype;
    char devicetypename[31];
    uint8_t same_devicetype_id;
    char devicebp[13];
    int32_t isinsubdevice;          /* a .NET bool, marshalled as a 4-byte BOOL */
    char subdevicename[30];
    uint8_t subdevicetype, same_subdevicetype_id;
    MID signal;
    uint32_t signalid;
    char signalname[51];
    uint8_t masktype, alarmstyle, alarmlevel;
    char leveltext[10];
    SYSTEMTIME_T timealarm;
    uint8_t signalalarm;
    char explainalarm[25];
    MID relate;
    float valuealarm;
    char unit[7];
    MID limit;
    float limitalarm;
    uint8_t isclear;
    SYSTEMTIME_T timeclear;
    uint8_t signalclear;
    char explainclear[25];
    float valueclear, limitclear;
    uint8_t isconfirmed;
    SYSTEMTIME_T timeconfirm;
    uint8_t operator_id[7];
    SYSTEMTIME_T timeprompt;
    uint8_t isFixed;
} ALARMDETAIL;
#pragma pack(pop)

static int inited;

int InitModule(void)
{
    inited = 1;
    log_line("InitModule");
    return 1;
}

/* Fails when the module was not initialised. */
int ExitModule(void)
{
    log_line("ExitModule");
    int was = inited;
    inited = 0;
    return was;
}

void ConfigModule(void)
{
    log_line("ConfigModule");
}

int DealAlarmEvent(int dealEvent, ALARMDETAIL detail, SYSALARMCOUNT count)
{
    char device[sizeof detail.devicename + 1];
    memcpy(device, detail.devicename, sizeof detail.devicename);
    device[sizeof detail.devicename] = 0;
    log_line("DealAlarmEvent event=%d alarm=%u,%u,%u confirm=%u,%u,%u total=%u,%u,%u level=%u device=%s",
             dealEvent,
             count.level[0].alarm, count.level[1].alarm, count.level[2].alarm,
             count.level[0].confirm, count.level[1].confirm, count.level[2].confirm,
             count.level[0].total, count.level[1].total, count.level[2].total,
             detail.alarmlevel, device);
    return inited;
}

/* The layouts must match the managed structs (Pack = 1). */
_Static_assert(sizeof(ALARMDETAIL) == 404, "ALARMDETAIL layout");
_Static_assert(sizeof(SYSALARMCOUNT) == 49, "SYSALARMCOUNT layout");
