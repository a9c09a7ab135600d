/* Stand-in for Windows' user32.dll, built as libuser32.so for Mono's DllImport("user32.dll").
   It does nothing to the session: LockWorkStation and ExitWindowsEx only record the call as a
   line appended to the file that FUNCLIB_USER32_LOG names, and report success. */
#include <stdio.h>
#include <stdlib.h>

static void record(const char *line)
{
    const char *log = getenv("FUNCLIB_USER32_LOG");
    FILE *file;
    if (log == NULL || (file = fopen(log, "a")) == NULL)
        return;
    fputs(line, file);
    fclose(file);
}

int LockWorkStation(void)
{
    record("LockWorkStation\n");
    return 1;
}

int ExitWindowsEx(int uFlags, int dwReason)
{
    char line[64];
    snprintf(line, sizeof line, "ExitWindowsEx %d %d\n", uFlags, dwReason);
    record(line);
    return 1;
}
