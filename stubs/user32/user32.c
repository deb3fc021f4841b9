/* Stand-in for Windows' user32.dll under Mono, built into libuser32.so beside GarvaNia.exe:
 * RegisterWindowMessage gives one id per name from 0xC000, as Windows does; PostMessage
 * reports success and delivers nothing, since no window of another process can be reached. */
#include <string.h>
#include <stdlib.h>

static char *s_names[256];
static int s_count = 0;

int RegisterWindowMessage(const char *name)
{
    int i;
    for (i = 0; i < s_count; i++)
    {
        if (strcmp(s_names[i], name) == 0)
        {
            return 0xC000 + i;
        }
    }
    if (s_count == 256)
    {
        return 0;
    }
    s_names[s_count] = strdup(name);
    return 0xC000 + s_count++;
}

int PostMessage(void *hwnd, int msg, void *wparam, void *lparam)
{
    return 1;
}
