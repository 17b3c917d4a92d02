/*
 * Stand-in for CfgMgr32.dll, Windows' device configuration manager, so that PnPDevice's device
 * lookup runs off Windows. It is not the real library: it holds only the two functions that
 * Win32Api declares, and answers the device instance IDs listed one per line in the text file
 * that the environment variable CFGMGR32_DEVICES names (no variable or no file: an empty list).
 * Build: gcc -shared -fPIC -o libCfgMgr32.dll.so cfgmgr32.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define CR_SUCCESS 0

/*
 * Writes the IDs, each ending in a NUL, and one more NUL after the last, into buffer (at most
 * bufferLen characters; buffer NULL only counts). Returns the list's length, that NUL included.
 */
static int DeviceIdList(char *buffer, int bufferLen)
{
    char line[1024];
    int len = 0;
    const char *path = getenv("CFGMGR32_DEVICES");
    FILE *file = path != NULL ? fopen(path, "r") : NULL;

    while (file != NULL && fgets(line, sizeof(line), file) != NULL)
    {
        line[strcspn(line, "\r\n")] = '\0';
        if (line[0] == '\0')
        {
            continue;
        }
        int idLen = (int)strlen(line) + 1;
        if (buffer != NULL && len + idLen <= bufferLen)
        {
            memcpy(buffer + len, line, idLen);
        }
        len += idLen;
    }
    if (file != NULL)
    {
        fclose(file);
    }
    if (buffer != NULL && len < bufferLen)
    {
        buffer[len] = '\0';
    }
    return len + 1;
}

int CM_Get_Device_ID_List_Size(int *pulLen, const char *pszFilter, unsigned int ulFlags)
{
    *pulLen = DeviceIdList(NULL, 0);
    return CR_SUCCESS;
}

int CM_Get_Device_ID_List(const char *pszFilter, char *buffer, int bufferLen, unsigned int ulFlags)
{
    DeviceIdList(buffer, bufferLen);
    return CR_SUCCESS;
}
