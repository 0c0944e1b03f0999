/*
 * Stand-in for mmarm7isp.dll, the native ISP loader that GalroRa.WinMLib.Loaders.MMARM7ISPLoader calls
 * (the real library flashes an Intel HEX file into an ARM7 board over a COM port; it is not in the repo).
 * Built as libmmarm7isp.so, which Mono finds beside the program for [DllImport("mmarm7isp.dll")].
 * MMARM7ISP_Download reads and checks the Intel HEX file (record types 00-05, checksums), reports the
 * progress in percent through the callback and returns 0, or a non-zero error code:
 * 1 = file missing or unreadable, 2 = malformed record, 3 = checksum error, 4 = no data, 5 = bad settings.
 * No board is reached: the serial settings are only checked.
 */
#include <stdio.h>
#include <string.h>
#include <ctype.h>

typedef struct {
    int port;
    int databits;
    int echo;
    int flow;
    int parity;
    int stopbits;
} COMM_SETTINGS;

typedef struct {
    COMM_SETTINGS commSettings;
    int reserved[5];
} LOADER_SETTINGS;

/* Matches GalroRa.WinMLib.Loaders.LoaderCallback */
typedef struct {
    int bytesDone;
    int bytesTotal;
    int status;
} LoaderCallback;

typedef void (*CallbackLoader)(int progress, LoaderCallback *data);

static int hexbyte(const char *s, int *out)
{
    if (!isxdigit((unsigned char)s[0]) || !isxdigit((unsigned char)s[1]))
        return -1;
    sscanf(s, "%2x", out);
    return 0;
}

/* Checks one record line; returns 0 and its data length/type, or an error code. */
static int parse_line(const char *line, int *count, int *type)
{
    size_t len = strlen(line);
    int b, sum = 0, i, n;
    while (len > 0 && (line[len - 1] == '\n' || line[len - 1] == '\r' || line[len - 1] == ' '))
        len--;
    if (len == 0) {
        *count = 0;
        *type = -1;
        return 0;
    }
    if (line[0] != ':' || len < 11 || (len - 1) % 2 != 0)
        return 2;
    n = (int)(len - 1) / 2;
    for (i = 0; i < n; i++) {
        if (hexbyte(line + 1 + 2 * i, &b) != 0)
            return 2;
        if (i == 0)
            *count = b;
        if (i == 3)
            *type = b;
        sum += b;
    }
    if (n != *count + 5 || *type > 5)
        return 2;
    if ((sum & 0xFF) != 0)
        return 3;
    return 0;
}

int MMARM7ISP_Download(LOADER_SETTINGS *settings, const char *filename, CallbackLoader callback)
{
    char line[1024];
    int total = 0, done = 0, count, type, rc;
    FILE *f;
    LoaderCallback info;

    if (settings == NULL || filename == NULL || settings->commSettings.port < 0 || settings->commSettings.databits != 8)
        return 5;
    f = fopen(filename, "r");
    if (f == NULL)
        return 1;

    /* First pass: check every record and count the data bytes. */
    while (fgets(line, sizeof(line), f) != NULL) {
        rc = parse_line(line, &count, &type);
        if (rc != 0) {
            fclose(f);
            return rc;
        }
        if (type == 0)
            total += count;
        if (type == 1)
            break;
    }
    if (total == 0) {
        fclose(f);
        return 4;
    }

    /* Second pass: "send" the data records, reporting the progress. */
    rewind(f);
    memset(&info, 0, sizeof(info));
    info.bytesTotal = total;
    while (fgets(line, sizeof(line), f) != NULL) {
        parse_line(line, &count, &type);
        if (type == 1)
            break;
        if (type != 0)
            continue;
        done += count;
        info.bytesDone = done;
        if (callback != NULL)
            callback((int)((long long)done * 100 / total), &info);
    }
    fclose(f);
    return 0;
}
