/*
 * Stand-in for Windows' kernel32 GetStartupInfoW, which tells a program how it was started.
 * Built into libkernel32.so and loaded with LD_PRELOAD: Mono maps kernel32.dll to its own
 * process, where a preloaded library's symbols are found.
 *
 * On Windows, a program started from a shortcut finds the shortcut file's path in lpTitle.
 * Here the environment variable STARTUPINFO_TITLE carries that path; unset, lpTitle is null,
 * as when the program is not started from a shortcut.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

/* The STARTUPINFO that MainForm.cs declares: the same fields in the same order. */
typedef struct
{
    int32_t cb;
    void *lpReserved;
    void *lpDesktop;
    char *lpTitle;
    int32_t dwX;
    int32_t dwY;
    int32_t dwXSize;
    int32_t dwYSize;
    int32_t dwXCountChars;
    int32_t dwYCountChars;
    int32_t dwFillAttribute;
    int32_t dwFlags;
    int16_t wShowWindow;
    int16_t cbReserved2;
    void *lpReserved2;
    void *hStdInput;
    void *hStdOutput;
    void *hStdError;
} STARTUPINFO;

/* Mono reads lpTitle with PtrToStringAuto, which is UTF-8 on Linux: the value is handed on as it is. */
void GetStartupInfoW(STARTUPINFO *lpStartupInfo)
{
    memset(lpStartupInfo, 0, sizeof *lpStartupInfo);
    lpStartupInfo->cb = sizeof *lpStartupInfo;
    lpStartupInfo->lpTitle = getenv("STARTUPINFO_TITLE");
}
