/*
 * The log of the native stand-ins (alarmbox, SMSGate, SmsAT, SmsCfg): log_line appends one formatted line to
 * the file named by the environment variable LOG_ENV, or to LOG_FILE in the current directory when that is
 * unset or empty. A stand-in defines LOG_ENV and LOG_FILE before it includes this file.
 */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>

static void log_line(const char *format, ...)
{
    const char *file = getenv(LOG_ENV);
    FILE *f = fopen(file && *file ? file : LOG_FILE, "a");
    if (!f)
        return;
    va_list args;
    va_start(args, format);
    vfprintf(f, format, args);
    va_end(args);
    fputc('\n', f);
    fclose(f);
}
