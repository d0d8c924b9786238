/*
 * STAND-IN for the thermic fingerprint module CYREVIA.Finger.BIOModule.dll, which cannot be had
 * here. The sensor's reading is an 8-bit raw image of 148 x 214 pixels in the file named by the
 * environment variable THERMIC_READING; without that file there is no device. A reading takes
 * about a second, as a swipe does. The template is 192 numbers, the mean grey of each cell of a
 * 12 x 16 grid over the reading. The real module posts its status texts to the window handle that
 * Connect receives; a Mono window cannot receive them, so this stand-in posts none.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define WIDTH 148
#define HEIGHT 214
#define TEMPLATE_SIZE 192

static char gAnswer[TEMPLATE_SIZE * 4 + 64];
static unsigned char gReading[WIDTH * HEIGHT];

static int ReadSensor(void)
{
    const char *path = getenv("THERMIC_READING");
    FILE *f = path ? fopen(path, "rb") : NULL;
    if (!f) return 0;
    size_t n = fread(gReading, 1, sizeof gReading, f);
    fclose(f);
    return n == sizeof gReading;
}

static void MakeTemplate(unsigned char *tpl)
{
    int cw = WIDTH / 12, ch = HEIGHT / 16;
    for (int i = 0; i < TEMPLATE_SIZE; i++) {
        int x0 = (i % 12) * cw, y0 = (i / 12) * ch;
        unsigned sum = 0;
        for (int y = y0; y < y0 + ch; y++)
            for (int x = x0; x < x0 + cw; x++) sum += gReading[y * WIDTH + x];
        tpl[i] = (unsigned char)(sum / (cw * ch));
    }
}

const char *Connect(void *notificationHandle)
{
    const char *path = getenv("THERMIC_READING");
    return path && access(path, R_OK) == 0 ? "SUCCESS: DEVICE CONNECTED" : "ERROR: DEVICE NOT FOUND";
}

void Disconnect(void) {}

int ResetModule(void) { return 0; }

int AuthenticateAdmin(const char *pin) { return 0xF000; }

const char *GetImage(const char *filename)
{
    sleep(1);
    if (!ReadSensor()) return "ERROR: NO FINGER";
    FILE *f = fopen(filename, "wb");
    if (!f) return "ERROR: CANNOT WRITE IMAGE";
    fwrite(gReading, 1, sizeof gReading, f);
    fclose(f);
    return "SUCCESS";
}

const char *EnrollUser(int finger)
{
    unsigned char tpl[TEMPLATE_SIZE];
    if (finger < 1 || finger > 10) return "ERROR: INVALID FINGER";
    sleep(1);
    if (!ReadSensor()) return "ERROR: ENROLL FAILED - SENSOR FAILURE";
    MakeTemplate(tpl);
    char *p = gAnswer;
    for (int i = 0; i < TEMPLATE_SIZE; i++) p += sprintf(p, i ? "|%u" : "%u", tpl[i]);
    return gAnswer;
}

const char *VerifyUser(const unsigned char *templ, int finger)
{
    unsigned char tpl[TEMPLATE_SIZE];
    if (!templ || !ReadSensor()) return "ERROR: VERIFY FAILED";
    MakeTemplate(tpl);
    return memcmp(tpl, templ, TEMPLATE_SIZE) == 0 ? "SUCCESS: USER VERIFIED" : "ERROR: VERIFY FAILED";
}
