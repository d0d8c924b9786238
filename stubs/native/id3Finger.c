/*
 * STAND-IN for the fingerprint engine id3Finger and its scanner, which cannot be had here. A plain
 * engine with exactly the entry points that galnerix.Fingerprint declares; every result is
 * computed from its input:
 * - images are 8-bit grey pixels; files and buffers are 8-bit greyscale BMP (other formats answer
 *   InvalidFormat);
 * - a template's minutiae are the darkest point of each contrasted 12 x 12 block of the image,
 *   with the block's ridge direction as angle; quality and NFIQ come from the image's contrast;
 * - a comparison scores how many minutiae pair up (position within 4 pixels, angle within 16/256);
 * - template, template record and image record buffers use this stand-in's own plain layout,
 *   tagged with the format asked for; the ISO 19794-2 compact card is three bytes a minutia;
 * - one virtual scanner exists while the BMP file named by ID3_SCANNER_IMAGE exists, and a
 *   capture reads that file;
 * - the licence calls always answer LicenseNotFound.
 */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define OK 0
#define ERR_LICENSE_NOT_FOUND -1
#define ERR_HANDLE -10
#define ERR_PARAMETER -11
#define ERR_FORMAT -12
#define ERR_BUFFER -13
#define ERR_LIMITATION -20
#define ERR_EMPTY -21

#define MAX_MINUTIAE 128
#define MAX_ITEMS 256
#define ENROLL_LIMIT 10
#define BLOCK 12

enum { K_IMAGE = 0x1D31, K_TEMPLATE, K_TRECORD, K_IRECORD, K_ENROLL, K_EXTRACT, K_MATCH, K_CAPTURE, K_SCANNER };

typedef struct { char Name[64]; int Model, ImpressionType, TypeID, CertificationCode; } ScannerInfo;
typedef struct { int x, y; unsigned char angle, type, quality; } Minutia;
typedef struct { int Score, SimilarityRate, BestViewIndex; } Details;

typedef struct {
    int kind, width, height, hres, vres, position, impression, quality, compression;
    float level;
    unsigned int cbeff;
    ScannerInfo info;
    unsigned char *pixels;
} Image;

typedef struct {
    int kind, width, height, hres, vres, position, impression, quality;
    unsigned int cbeff;
    ScannerInfo info;
    int count;
    Minutia m[MAX_MINUTIAE];
} Template;

typedef struct { int kind, count, compression; void *item[MAX_ITEMS]; char owned[MAX_ITEMS]; } Record;
typedef struct { int kind, count; Template *templates[ENROLL_LIMIT]; Image *images[ENROLL_LIMIT]; } Enroll;
typedef struct { int kind, rotation, level; Details details; } Match;

typedef void (*CaptureCallback)(void *context, void *sender, int status, void *image);
typedef void (*ScannerCallback)(void *context, void *sender, void *scanner);

struct Capture;
typedef struct { int kind, enabled, capturing, status; ScannerInfo info; struct Capture *capture; } Scanner;
typedef struct Capture {
    int kind, capturing, status;
    CaptureCallback statusChanged;
    ScannerCallback added, removed;
    void *statusContext;
    Scanner scanner;
    Image *last;
} Capture;

#define CHECK(h, k) if (!(h) || *(int *)(h) != (k)) return ERR_HANDLE
#define OUT(p) if (!(p)) return ERR_PARAMETER

/* ---------------------------------------------------------------- licence */

int id3FingerLicense_Initialize(void) { return ERR_LICENSE_NOT_FOUND; }
int id3FingerLicense_InitializeEx(const char *licensePath) { return ERR_LICENSE_NOT_FOUND; }
int id3FingerLicense_Dispose(void) { return OK; }
int id3FingerLicense_GetFullPath(char *licensePath, unsigned int size) { return ERR_LICENSE_NOT_FOUND; }
int id3FingerLicense_GetLicenseOwner(char *licenseOwner, unsigned int size) { return ERR_LICENSE_NOT_FOUND; }
int id3FingerLicense_GetRemainingDays(int *remainingDays) { return ERR_LICENSE_NOT_FOUND; }

/* ---------------------------------------------------------------- images */

static Image *NewImage(int width, int height, const unsigned char *pixels)
{
    Image *im = calloc(1, sizeof(Image));
    im->kind = K_IMAGE;
    im->width = width;
    im->height = height;
    im->hres = im->vres = 500;
    im->quality = 254;
    im->pixels = calloc((size_t)width * height + 1, 1);
    if (pixels) memcpy(im->pixels, pixels, (size_t)width * height);
    return im;
}

static Image *CloneImage(const Image *src)
{
    Image *im = malloc(sizeof(Image));
    *im = *src;
    im->pixels = malloc((size_t)src->width * src->height + 1);
    memcpy(im->pixels, src->pixels, (size_t)src->width * src->height);
    return im;
}

static void FreeImage(Image *im)
{
    if (!im) return;
    free(im->pixels);
    im->kind = 0;
    free(im);
}

/* Standard deviation of the pixels, the contrast that quality and NFIQ come from. */
static double Contrast(const Image *im)
{
    double sum = 0, sq = 0;
    long n = (long)im->width * im->height;
    if (n == 0) return 0;
    for (long i = 0; i < n; i++) { sum += im->pixels[i]; sq += (double)im->pixels[i] * im->pixels[i]; }
    double mean = sum / n;
    return sqrt(sq / n - mean * mean);
}

static int Nfiq(const Image *im)
{
    double c = Contrast(im);
    return c > 60 ? 100 : c > 45 ? 80 : c > 30 ? 60 : c > 15 ? 40 : 20;
}

static unsigned int Get16(const unsigned char *p) { return p[0] | p[1] << 8; }
static unsigned int Get32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | (unsigned int)p[3] << 24; }
static void Put16(unsigned char *p, unsigned int v) { p[0] = v; p[1] = v >> 8; }
static void Put32(unsigned char *p, unsigned int v) { p[0] = v; p[1] = v >> 8; p[2] = v >> 16; p[3] = v >> 24; }

/* Reads an 8-bit palette BMP; the grey of a pixel is the red of its palette entry. */
static int ImageFromBmp(const unsigned char *data, unsigned int size, int format, Image **out)
{
    if (format != 0 && format != 1) return ERR_FORMAT;
    if (size < 54 + 1024 || data[0] != 'B' || data[1] != 'M' || Get16(data + 28) != 8) return ERR_FORMAT;
    unsigned int offset = Get32(data + 10), header = Get32(data + 14);
    int width = (int)Get32(data + 18), height = (int)Get32(data + 22);
    int bottomUp = height > 0;
    if (!bottomUp) height = -height;
    int stride = (width + 3) & ~3;
    if (width <= 0 || height <= 0 || offset + (unsigned long)stride * height > size) return ERR_FORMAT;
    const unsigned char *palette = data + 14 + header;
    Image *im = NewImage(width, height, NULL);
    for (int y = 0; y < height; y++) {
        const unsigned char *row = data + offset + (size_t)stride * (bottomUp ? height - 1 - y : y);
        for (int x = 0; x < width; x++) im->pixels[y * width + x] = palette[row[x] * 4 + 2];
    }
    unsigned int ppm = Get32(data + 38);
    if (ppm) im->hres = im->vres = (int)(ppm * 254 / 10000.0 + 0.5);
    *out = im;
    return OK;
}

static unsigned char *ImageToBmp(const Image *im, unsigned int *size)
{
    int stride = (im->width + 3) & ~3;
    *size = 54 + 1024 + stride * im->height;
    unsigned char *b = calloc(*size, 1);
    b[0] = 'B'; b[1] = 'M';
    Put32(b + 2, *size); Put32(b + 10, 54 + 1024); Put32(b + 14, 40);
    Put32(b + 18, im->width); Put32(b + 22, im->height);
    Put16(b + 26, 1); Put16(b + 28, 8); Put32(b + 34, stride * im->height);
    Put32(b + 38, (unsigned int)(im->hres * 10000 / 254.0 + 0.5)); Put32(b + 42, (unsigned int)(im->vres * 10000 / 254.0 + 0.5));
    Put32(b + 46, 256);
    for (int i = 0; i < 256; i++) b[54 + i * 4] = b[55 + i * 4] = b[56 + i * 4] = i;
    for (int y = 0; y < im->height; y++)
        memcpy(b + 54 + 1024 + (size_t)stride * (im->height - 1 - y), im->pixels + (size_t)y * im->width, im->width);
    return b;
}

static unsigned char *ReadFile(const char *filename, unsigned int *size)
{
    FILE *f = filename ? fopen(filename, "rb") : NULL;
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    unsigned char *data = malloc(n + 1);
    *size = (unsigned int)fread(data, 1, n, f);
    fclose(f);
    return data;
}

static int WriteFile(const char *filename, const unsigned char *data, unsigned int size)
{
    FILE *f = filename ? fopen(filename, "wb") : NULL;
    if (!f) return ERR_PARAMETER;
    fwrite(data, 1, size, f);
    fclose(f);
    return OK;
}

/* The buffer protocol: without a buffer large enough, the size needed and InsufficientBuffer. */
static int GiveBuffer(unsigned char *made, unsigned int madeSize, unsigned char *data, unsigned int *dataSize)
{
    int rc = OK;
    if (!data || *dataSize < madeSize) rc = ERR_BUFFER;
    else memcpy(data, made, madeSize);
    *dataSize = madeSize;
    free(made);
    return rc;
}

int id3FingerImage_Initialize(void **phImage) { OUT(phImage); *phImage = NewImage(0, 0, NULL); return OK; }
int id3FingerImage_Dispose(void *hImage) { CHECK(hImage, K_IMAGE); FreeImage(hImage); return OK; }
int id3FingerImage_Clone(void *hImage, void **phClonedImage) { CHECK(hImage, K_IMAGE); OUT(phClonedImage); *phClonedImage = CloneImage(hImage); return OK; }

int id3FingerImage_FromBuffer(const unsigned char *data, unsigned int dataSize, int format, void **phImage)
{
    OUT(data); OUT(phImage);
    return ImageFromBmp(data, dataSize, format, (Image **)phImage);
}

int id3FingerImage_FromFile(const char *filename, int format, void **phImage)
{
    unsigned int size;
    unsigned char *data = ReadFile(filename, &size);
    if (!data) return ERR_PARAMETER;
    int rc = id3FingerImage_FromBuffer(data, size, format, phImage);
    free(data);
    return rc;
}

int id3FingerImage_FromRawBuffer(const unsigned char *data, int width, int height, void **phImage)
{
    OUT(data); OUT(phImage);
    if (width <= 0 || height <= 0) return ERR_PARAMETER;
    *phImage = NewImage(width, height, data);
    return OK;
}

int id3FingerImage_ToBuffer(void *hImage, int format, unsigned char *data, unsigned int *dataSize)
{
    CHECK(hImage, K_IMAGE); OUT(dataSize);
    if (format != 0 && format != 1) return ERR_FORMAT;
    unsigned int size;
    unsigned char *bmp = ImageToBmp(hImage, &size);
    return GiveBuffer(bmp, size, data, dataSize);
}

int id3FingerImage_Save(void *hImage, int format, const char *filename)
{
    CHECK(hImage, K_IMAGE);
    if (format != 0 && format != 1) return ERR_FORMAT;
    unsigned int size;
    unsigned char *bmp = ImageToBmp(hImage, &size);
    int rc = WriteFile(filename, bmp, size);
    free(bmp);
    return rc;
}

int id3FingerImage_GetPixels(void *hImage, unsigned char **pixels) { CHECK(hImage, K_IMAGE); OUT(pixels); *pixels = ((Image *)hImage)->pixels; return OK; }

#define IMAGE_INT(Name, field) \
    int id3FingerImage_Get##Name(void *h, int *v) { CHECK(h, K_IMAGE); OUT(v); *v = ((Image *)h)->field; return OK; } \
    int id3FingerImage_Set##Name(void *h, int v) { CHECK(h, K_IMAGE); ((Image *)h)->field = v; return OK; }
IMAGE_INT(ImpressionType, impression)
IMAGE_INT(HorizontalResolution, hres)
IMAGE_INT(VerticalResolution, vres)
IMAGE_INT(FingerPosition, position)
IMAGE_INT(Quality, quality)
IMAGE_INT(CompressionAlgorithm, compression)

int id3FingerImage_GetImageWidth(void *h, int *v) { CHECK(h, K_IMAGE); OUT(v); *v = ((Image *)h)->width; return OK; }
int id3FingerImage_GetImageHeight(void *h, int *v) { CHECK(h, K_IMAGE); OUT(v); *v = ((Image *)h)->height; return OK; }
int id3FingerImage_GetCompressionLevel(void *h, float *v) { CHECK(h, K_IMAGE); OUT(v); *v = ((Image *)h)->level; return OK; }
int id3FingerImage_SetCompressionLevel(void *h, float v) { CHECK(h, K_IMAGE); ((Image *)h)->level = v; return OK; }
int id3FingerImage_GetCbeffProductID(void *h, unsigned int *v) { CHECK(h, K_IMAGE); OUT(v); *v = ((Image *)h)->cbeff; return OK; }
int id3FingerImage_SetCbeffProductID(void *h, unsigned int v) { CHECK(h, K_IMAGE); ((Image *)h)->cbeff = v; return OK; }
int id3FingerImage_GetScannerInfo(void *h, ScannerInfo *v) { CHECK(h, K_IMAGE); OUT(v); *v = ((Image *)h)->info; return OK; }
int id3FingerImage_SetScannerInfo(void *h, const ScannerInfo *v) { CHECK(h, K_IMAGE); OUT(v); ((Image *)h)->info = *v; return OK; }

/* ---------------------------------------------------------------- extraction */

static int ByQuality(const void *a, const void *b)
{
    const Minutia *ma = a, *mb = b;
    if (ma->quality != mb->quality) return mb->quality - ma->quality;
    return ma->y != mb->y ? ma->y - mb->y : ma->x - mb->x;
}

static Template *Extract(const Image *im)
{
    Template *t = calloc(1, sizeof(Template));
    Minutia found[4096];
    int n = 0;
    t->kind = K_TEMPLATE;
    t->width = im->width; t->height = im->height; t->hres = im->hres; t->vres = im->vres;
    t->position = im->position; t->impression = im->impression; t->info = im->info;
    t->quality = Nfiq(im);
    for (int by = 1; by + BLOCK < im->height && n < 4096; by += BLOCK)
        for (int bx = 1; bx + BLOCK < im->width && n < 4096; bx += BLOCK) {
            double gxx = 0, gyy = 0, gxy = 0, sum = 0, sq = 0;
            int darkest = 256, dx = bx, dy = by;
            for (int y = by; y < by + BLOCK; y++)
                for (int x = bx; x < bx + BLOCK; x++) {
                    const unsigned char *p = im->pixels + (size_t)y * im->width + x;
                    double gx = p[1] - p[-1], gy = p[im->width] - p[-im->width];
                    gxx += gx * gx; gyy += gy * gy; gxy += gx * gy;
                    sum += *p; sq += (double)*p * *p;
                    if (*p < darkest) { darkest = *p; dx = x; dy = y; }
                }
            double mean = sum / (BLOCK * BLOCK), sd = sqrt(sq / (BLOCK * BLOCK) - mean * mean);
            if (sd < 12) continue;
            /* The ridge runs across the mean gradient, whose doubled angle is atan2(2gxy, gxx - gyy). */
            double ridge = 0.5 * atan2(2 * gxy, gxx - gyy) + M_PI / 2;
            Minutia *m = &found[n++];
            m->x = dx; m->y = dy;
            m->angle = (unsigned char)((int)(ridge * 128 / M_PI + 256) & 255);
            m->type = darkest < mean - 1.5 * sd ? 2 : 1;
            m->quality = (unsigned char)(sd > 100 ? 100 : sd);
        }
    qsort(found, n, sizeof(Minutia), ByQuality);
    t->count = n < MAX_MINUTIAE ? n : MAX_MINUTIAE;
    memcpy(t->m, found, t->count * sizeof(Minutia));
    return t;
}

static Template *CloneTemplate(const Template *src)
{
    Template *t = malloc(sizeof(Template));
    *t = *src;
    return t;
}

static void FreeTemplate(Template *t)
{
    if (!t) return;
    t->kind = 0;
    free(t);
}

int id3FingerExtract_Initialize(void **phExtract) { OUT(phExtract); int *e = malloc(sizeof(int)); *e = K_EXTRACT; *phExtract = e; return OK; }
int id3FingerExtract_Dispose(void *hExtract) { CHECK(hExtract, K_EXTRACT); *(int *)hExtract = 0; free(hExtract); return OK; }

int id3FingerExtract_CreateTemplate(void *hExtract, void *hImage, void **phTemplate)
{
    CHECK(hExtract, K_EXTRACT); CHECK(hImage, K_IMAGE); OUT(phTemplate);
    if (((Image *)hImage)->width == 0) return ERR_EMPTY;
    *phTemplate = Extract(hImage);
    return OK;
}

int id3FingerImage_CreateTemplate(void *hImage, void **phTemplate)
{
    CHECK(hImage, K_IMAGE); OUT(phTemplate);
    if (((Image *)hImage)->width == 0) return ERR_EMPTY;
    *phTemplate = Extract(hImage);
    return OK;
}

int id3FingerExtract_ComputeNFIQ(void *hImage, int *quality) { CHECK(hImage, K_IMAGE); OUT(quality); *quality = Nfiq(hImage); return OK; }

int id3FingerExtract_GetImageQuality(void *hImage, int *quality)
{
    CHECK(hImage, K_IMAGE); OUT(quality);
    double c = Contrast(hImage) * 100 / 80;
    *quality = c > 100 ? 100 : (int)c;
    return OK;
}

/* ---------------------------------------------------------------- templates */

/* Plain layout: "FMR", format, width, height, hres, vres (2 bytes each), position, impression,
   quality, CBEFF id (4 bytes), count, then x, y (2 bytes each), angle, type, quality a minutia. */
static unsigned char *TemplateToBytes(const Template *t, int format, int maxMinutiae, unsigned int *size)
{
    int n = maxMinutiae >= 0 && maxMinutiae < t->count ? maxMinutiae : t->count;
    unsigned char *b;
    if (format == 3) {
        b = malloc(n * 3 + 1);
        for (int i = 0; i < n; i++) {
            b[i * 3] = t->m[i].x / 2 > 255 ? 255 : t->m[i].x / 2;
            b[i * 3 + 1] = t->m[i].y / 2 > 255 ? 255 : t->m[i].y / 2;
            b[i * 3 + 2] = (unsigned char)(t->m[i].type << 6 | t->m[i].angle >> 2);
        }
        *size = n * 3;
        return b;
    }
    *size = 22 + n * 7;
    b = calloc(*size, 1);
    memcpy(b, "FMR", 3);
    b[3] = format;
    Put16(b + 4, t->width); Put16(b + 6, t->height); Put16(b + 8, t->hres); Put16(b + 10, t->vres);
    b[12] = t->position; b[13] = t->impression; b[14] = t->quality;
    Put32(b + 15, t->cbeff);
    b[19] = n;
    for (int i = 0; i < n; i++) {
        unsigned char *p = b + 22 + i * 7;
        Put16(p, t->m[i].x); Put16(p + 2, t->m[i].y);
        p[4] = t->m[i].angle; p[5] = t->m[i].type; p[6] = t->m[i].quality;
    }
    return b;
}

static int TemplateFromBytes(const unsigned char *b, unsigned int size, int format, Template **out, unsigned int *used)
{
    Template *t = calloc(1, sizeof(Template));
    t->kind = K_TEMPLATE;
    if (format == 3) {
        t->count = size / 3 < MAX_MINUTIAE ? size / 3 : MAX_MINUTIAE;
        for (int i = 0; i < t->count; i++) {
            t->m[i].x = b[i * 3] * 2; t->m[i].y = b[i * 3 + 1] * 2;
            t->m[i].type = b[i * 3 + 2] >> 6; t->m[i].angle = (b[i * 3 + 2] & 63) << 2;
        }
        t->hres = t->vres = 500;
        *used = size;
        *out = t;
        return OK;
    }
    if (size < 22 || memcmp(b, "FMR", 3) != 0 || (format != 0 && b[3] != format) || size < 22 + b[19] * 7u) {
        free(t);
        return ERR_FORMAT;
    }
    t->width = Get16(b + 4); t->height = Get16(b + 6); t->hres = Get16(b + 8); t->vres = Get16(b + 10);
    t->position = b[12]; t->impression = b[13]; t->quality = b[14];
    t->cbeff = Get32(b + 15);
    t->count = b[19] < MAX_MINUTIAE ? b[19] : MAX_MINUTIAE;
    for (int i = 0; i < t->count; i++) {
        const unsigned char *p = b + 22 + i * 7;
        t->m[i].x = Get16(p); t->m[i].y = Get16(p + 2);
        t->m[i].angle = p[4]; t->m[i].type = p[5]; t->m[i].quality = p[6];
    }
    *used = 22 + b[19] * 7;
    *out = t;
    return OK;
}

/* Pairs each minutia of a with the nearest unused one of b that lies within 4 pixels and 16/256
   of a turn; the score is 10000 times the share of minutiae paired. */
static int Score(const Template *a, const Template *b)
{
    char used[MAX_MINUTIAE] = { 0 };
    int pairs = 0;
    if (a->count + b->count == 0) return 0;
    for (int i = 0; i < a->count; i++) {
        int best = -1, bestDist = 17;
        for (int j = 0; j < b->count; j++) {
            int dx = a->m[i].x - b->m[j].x, dy = a->m[i].y - b->m[j].y;
            int da = abs((int)a->m[i].angle - b->m[j].angle);
            if (da > 128) da = 256 - da;
            if (!used[j] && da <= 16 && dx * dx + dy * dy < bestDist) { best = j; bestDist = dx * dx + dy * dy; }
        }
        if (best >= 0) { used[best] = 1; pairs++; }
    }
    return 10000 * 2 * pairs / (a->count + b->count);
}

int id3FingerTemplate_Initialize(void **phTemplate) { OUT(phTemplate); Template *t = calloc(1, sizeof(Template)); t->kind = K_TEMPLATE; *phTemplate = t; return OK; }
int id3FingerTemplate_Dispose(void *h) { CHECK(h, K_TEMPLATE); FreeTemplate(h); return OK; }
int id3FingerTemplate_Clone(void *h, void **phCloned) { CHECK(h, K_TEMPLATE); OUT(phCloned); *phCloned = CloneTemplate(h); return OK; }

int id3FingerTemplate_FromBuffer(const unsigned char *data, unsigned int dataSize, int format, void **phTemplate)
{
    unsigned int used;
    OUT(data); OUT(phTemplate);
    if (format < 0 || format > 4) return ERR_FORMAT;
    return TemplateFromBytes(data, dataSize, format, (Template **)phTemplate, &used);
}

int id3FingerTemplate_FromFile(const char *filename, int format, void **phTemplate)
{
    unsigned int size;
    unsigned char *data = ReadFile(filename, &size);
    if (!data) return ERR_PARAMETER;
    int rc = id3FingerTemplate_FromBuffer(data, size, format, phTemplate);
    free(data);
    return rc;
}

int id3FingerTemplate_ToBuffer(void *h, int format, unsigned char *data, unsigned int *dataSize)
{
    CHECK(h, K_TEMPLATE); OUT(dataSize);
    if (format < 1 || format > 4) return ERR_FORMAT;
    unsigned int size;
    unsigned char *b = TemplateToBytes(h, format, -1, &size);
    return GiveBuffer(b, size, data, dataSize);
}

int id3FingerTemplate_ToIso19794CompactCard(void *h, int maxMinutiae, unsigned char *data, unsigned int *dataSize)
{
    CHECK(h, K_TEMPLATE); OUT(dataSize);
    if (maxMinutiae < 0) return ERR_PARAMETER;
    unsigned int size;
    unsigned char *b = TemplateToBytes(h, 3, maxMinutiae, &size);
    return GiveBuffer(b, size, data, dataSize);
}

int id3FingerTemplate_Save(void *h, int format, const char *filename)
{
    CHECK(h, K_TEMPLATE);
    if (format < 1 || format > 4) return ERR_FORMAT;
    unsigned int size;
    unsigned char *b = TemplateToBytes(h, format, -1, &size);
    int rc = WriteFile(filename, b, size);
    free(b);
    return rc;
}

int id3FingerTemplate_CompareTo(void *h1, void *h2, int *score)
{
    CHECK(h1, K_TEMPLATE); CHECK(h2, K_TEMPLATE); OUT(score);
    *score = Score(h1, h2);
    return OK;
}

#define TEMPLATE_INT(Name, field) \
    int id3FingerTemplate_Get##Name(void *h, int *v) { CHECK(h, K_TEMPLATE); OUT(v); *v = ((Template *)h)->field; return OK; } \
    int id3FingerTemplate_Set##Name(void *h, int v) { CHECK(h, K_TEMPLATE); ((Template *)h)->field = v; return OK; }
TEMPLATE_INT(FingerPosition, position)
TEMPLATE_INT(ImpressionType, impression)
TEMPLATE_INT(ImageWidth, width)
TEMPLATE_INT(ImageHeight, height)
TEMPLATE_INT(HorizontalResolution, hres)
TEMPLATE_INT(VerticalResolution, vres)
TEMPLATE_INT(ImageQuality, quality)

int id3FingerTemplate_GetCbeffProductID(void *h, unsigned int *v) { CHECK(h, K_TEMPLATE); OUT(v); *v = ((Template *)h)->cbeff; return OK; }
int id3FingerTemplate_SetCbeffProductID(void *h, unsigned int v) { CHECK(h, K_TEMPLATE); ((Template *)h)->cbeff = v; return OK; }
int id3FingerTemplate_GetScannerInfo(void *h, ScannerInfo *v) { CHECK(h, K_TEMPLATE); OUT(v); *v = ((Template *)h)->info; return OK; }
int id3FingerTemplate_SetScannerInfo(void *h, const ScannerInfo *v) { CHECK(h, K_TEMPLATE); OUT(v); ((Template *)h)->info = *v; return OK; }
int id3FingerTemplate_GetMinutiaCount(void *h, int *count) { CHECK(h, K_TEMPLATE); OUT(count); *count = ((Template *)h)->count; return OK; }

int id3FingerTemplate_GetMinutiae(void *h, Minutia *minutiae)
{
    CHECK(h, K_TEMPLATE); OUT(minutiae);
    memcpy(minutiae, ((Template *)h)->m, ((Template *)h)->count * sizeof(Minutia));
    return OK;
}

int id3FingerTemplate_SetMinutiae(void *h, const Minutia *minutiae, int count)
{
    CHECK(h, K_TEMPLATE);
    if (count < 0 || count > MAX_MINUTIAE || (count > 0 && !minutiae)) return ERR_PARAMETER;
    memcpy(((Template *)h)->m, minutiae, count * sizeof(Minutia));
    ((Template *)h)->count = count;
    return OK;
}

/* ---------------------------------------------------------------- records */

static Record *NewRecord(int kind)
{
    Record *r = calloc(1, sizeof(Record));
    r->kind = kind;
    return r;
}

static int RecordAdd(Record *r, void *item, int owned)
{
    if (r->count >= MAX_ITEMS) return ERR_LIMITATION;
    r->item[r->count] = item;
    r->owned[r->count++] = owned;
    return OK;
}

static int RecordRemoveAt(Record *r, int index)
{
    if (index < 0 || index >= r->count) return ERR_PARAMETER;
    if (r->owned[index]) r->kind == K_TRECORD ? FreeTemplate(r->item[index]) : FreeImage(r->item[index]);
    memmove(r->item + index, r->item + index + 1, (r->count - index - 1) * sizeof(void *));
    memmove(r->owned + index, r->owned + index + 1, r->count - index - 1);
    r->count--;
    return OK;
}

static int RecordRemove(Record *r, void *item)
{
    for (int i = 0; i < r->count; i++)
        if (r->item[i] == item) return RecordRemoveAt(r, i);
    return ERR_PARAMETER;
}

static void FreeRecord(Record *r, int freeAll)
{
    for (int i = 0; i < r->count; i++)
        if (r->owned[i] || freeAll) r->kind == K_TRECORD ? FreeTemplate(r->item[i]) : FreeImage(r->item[i]);
    r->kind = 0;
    free(r);
}

static Record *CloneRecord(const Record *src)
{
    Record *r = NewRecord(src->kind);
    r->compression = src->compression;
    for (int i = 0; i < src->count; i++)
        RecordAdd(r, src->kind == K_TRECORD ? (void *)CloneTemplate(src->item[i]) : (void *)CloneImage(src->item[i]), 1);
    return r;
}

/* Template record: "FMC", format, count, then each template's length (2 bytes) and plain layout. */
static unsigned char *TemplateRecordToBytes(const Record *r, int format, unsigned int *size)
{
    unsigned char *b = malloc(5);
    memcpy(b, "FMC", 3);
    b[3] = format; b[4] = r->count;
    *size = 5;
    for (int i = 0; i < r->count; i++) {
        unsigned int n;
        unsigned char *t = TemplateToBytes(r->item[i], format, -1, &n);
        b = realloc(b, *size + 2 + n);
        Put16(b + *size, n);
        memcpy(b + *size + 2, t, n);
        *size += 2 + n;
        free(t);
    }
    return b;
}

int id3FingerTemplateRecord_Initialize(void **phFMR) { OUT(phFMR); *phFMR = NewRecord(K_TRECORD); return OK; }
int id3FingerTemplateRecord_Dispose(void *h, int freeTemplates) { CHECK(h, K_TRECORD); FreeRecord(h, freeTemplates); return OK; }
int id3FingerTemplateRecord_Clone(void *h, void **phCloned) { CHECK(h, K_TRECORD); OUT(phCloned); *phCloned = CloneRecord(h); return OK; }

int id3FingerTemplateRecord_FromBuffer(const unsigned char *data, unsigned int dataSize, int format, void **phFMR)
{
    OUT(data); OUT(phFMR);
    if (format < 0 || format > 4 || format == 3 || dataSize < 5 || memcmp(data, "FMC", 3) != 0 || (format != 0 && data[3] != format))
        return ERR_FORMAT;
    Record *r = NewRecord(K_TRECORD);
    unsigned int at = 5;
    for (int i = 0; i < data[4]; i++) {
        Template *t;
        unsigned int used;
        if (at + 2 > dataSize || at + 2 + Get16(data + at) > dataSize
            || TemplateFromBytes(data + at + 2, Get16(data + at), 0, &t, &used) != OK) {
            FreeRecord(r, 1);
            return ERR_FORMAT;
        }
        RecordAdd(r, t, 1);
        at += 2 + Get16(data + at);
    }
    *phFMR = r;
    return OK;
}

int id3FingerTemplateRecord_FromFile(const char *filename, int format, void **phFMR)
{
    unsigned int size;
    unsigned char *data = ReadFile(filename, &size);
    if (!data) return ERR_PARAMETER;
    int rc = id3FingerTemplateRecord_FromBuffer(data, size, format, phFMR);
    free(data);
    return rc;
}

int id3FingerTemplateRecord_ToBuffer(void *h, int format, unsigned char *data, unsigned int *dataSize)
{
    CHECK(h, K_TRECORD); OUT(dataSize);
    if (format < 1 || format > 4 || format == 3) return ERR_FORMAT;
    unsigned int size;
    unsigned char *b = TemplateRecordToBytes(h, format, &size);
    return GiveBuffer(b, size, data, dataSize);
}

int id3FingerTemplateRecord_Save(void *h, int format, const char *filename)
{
    CHECK(h, K_TRECORD);
    if (format < 1 || format > 4 || format == 3) return ERR_FORMAT;
    unsigned int size;
    unsigned char *b = TemplateRecordToBytes(h, format, &size);
    int rc = WriteFile(filename, b, size);
    free(b);
    return rc;
}

int id3FingerTemplateRecord_GetTemplateCount(void *h, int *count) { CHECK(h, K_TRECORD); OUT(count); *count = ((Record *)h)->count; return OK; }

int id3FingerTemplateRecord_GetTemplate(void *h, int index, void **phTemplate)
{
    CHECK(h, K_TRECORD); OUT(phTemplate);
    if (index < 0 || index >= ((Record *)h)->count) return ERR_PARAMETER;
    *phTemplate = ((Record *)h)->item[index];
    return OK;
}

int id3FingerTemplateRecord_AddTemplate(void *h, void *hTemplate) { CHECK(h, K_TRECORD); CHECK(hTemplate, K_TEMPLATE); return RecordAdd(h, hTemplate, 0); }
int id3FingerTemplateRecord_RemoveTemplate(void *h, void *hTemplate) { CHECK(h, K_TRECORD); return RecordRemove(h, hTemplate); }
int id3FingerTemplateRecord_RemoveTemplateAt(void *h, int index) { CHECK(h, K_TRECORD); return RecordRemoveAt(h, index); }

/* Image record: "FIR", format, compression, count, then each image's width, height, hres, vres
   (2 bytes each), position, impression, quality and its pixels. */
static unsigned char *ImageRecordToBytes(const Record *r, int format, unsigned int *size)
{
    unsigned char *b = malloc(6);
    memcpy(b, "FIR", 3);
    b[3] = format; b[4] = r->compression; b[5] = r->count;
    *size = 6;
    for (int i = 0; i < r->count; i++) {
        const Image *im = r->item[i];
        unsigned int n = (unsigned int)im->width * im->height;
        b = realloc(b, *size + 11 + n);
        unsigned char *p = b + *size;
        Put16(p, im->width); Put16(p + 2, im->height); Put16(p + 4, im->hres); Put16(p + 6, im->vres);
        p[8] = im->position; p[9] = im->impression; p[10] = im->quality;
        memcpy(p + 11, im->pixels, n);
        *size += 11 + n;
    }
    return b;
}

int id3FingerImageRecord_Initialize(void **phFIR) { OUT(phFIR); *phFIR = NewRecord(K_IRECORD); return OK; }
int id3FingerImageRecord_Dispose(void *h, int disposeImages) { CHECK(h, K_IRECORD); FreeRecord(h, disposeImages); return OK; }
int id3FingerImageRecord_Clone(void *h, void **phCloned) { CHECK(h, K_IRECORD); OUT(phCloned); *phCloned = CloneRecord(h); return OK; }

int id3FingerImageRecord_FromBuffer(const unsigned char *data, unsigned int dataSize, int format, void **phFIR)
{
    OUT(data); OUT(phFIR);
    if (format < 0 || format > 3 || dataSize < 6 || memcmp(data, "FIR", 3) != 0 || (format != 0 && data[3] != format))
        return ERR_FORMAT;
    Record *r = NewRecord(K_IRECORD);
    r->compression = data[4];
    unsigned int at = 6;
    for (int i = 0; i < data[5]; i++) {
        const unsigned char *p = data + at;
        if (at + 11 > dataSize || at + 11 + Get16(p) * Get16(p + 2) > dataSize) {
            FreeRecord(r, 1);
            return ERR_FORMAT;
        }
        Image *im = NewImage(Get16(p), Get16(p + 2), p + 11);
        im->hres = Get16(p + 4); im->vres = Get16(p + 6);
        im->position = p[8]; im->impression = p[9]; im->quality = p[10];
        RecordAdd(r, im, 1);
        at += 11 + im->width * im->height;
    }
    *phFIR = r;
    return OK;
}

int id3FingerImageRecord_FromFile(const char *filename, int format, void **phFIR)
{
    unsigned int size;
    unsigned char *data = ReadFile(filename, &size);
    if (!data) return ERR_PARAMETER;
    int rc = id3FingerImageRecord_FromBuffer(data, size, format, phFIR);
    free(data);
    return rc;
}

int id3FingerImageRecord_ToBuffer(void *h, int format, unsigned char *data, unsigned int *dataSize)
{
    CHECK(h, K_IRECORD); OUT(dataSize);
    if (format < 1 || format > 3) return ERR_FORMAT;
    unsigned int size;
    unsigned char *b = ImageRecordToBytes(h, format, &size);
    return GiveBuffer(b, size, data, dataSize);
}

int id3FingerImageRecord_Save(void *h, int format, const char *filename)
{
    CHECK(h, K_IRECORD);
    if (format < 1 || format > 3) return ERR_FORMAT;
    unsigned int size;
    unsigned char *b = ImageRecordToBytes(h, format, &size);
    int rc = WriteFile(filename, b, size);
    free(b);
    return rc;
}

int id3FingerImageRecord_GetImageCount(void *h, int *count) { CHECK(h, K_IRECORD); OUT(count); *count = ((Record *)h)->count; return OK; }

int id3FingerImageRecord_GetImage(void *h, int index, void **phImage)
{
    CHECK(h, K_IRECORD); OUT(phImage);
    if (index < 0 || index >= ((Record *)h)->count) return ERR_PARAMETER;
    *phImage = ((Record *)h)->item[index];
    return OK;
}

int id3FingerImageRecord_AddImage(void *h, void *hImage) { CHECK(h, K_IRECORD); CHECK(hImage, K_IMAGE); return RecordAdd(h, hImage, 0); }
int id3FingerImageRecord_RemoveImage(void *h, void *hImage) { CHECK(h, K_IRECORD); return RecordRemove(h, hImage); }
int id3FingerImageRecord_RemoveImageAt(void *h, int index) { CHECK(h, K_IRECORD); return RecordRemoveAt(h, index); }
int id3FingerImageRecord_GetDefaultCompressionAlgorithm(void *h, int *v) { CHECK(h, K_IRECORD); OUT(v); *v = ((Record *)h)->compression; return OK; }
int id3FingerImageRecord_SetDefaultCompressionAlgorithm(void *h, int v) { CHECK(h, K_IRECORD); ((Record *)h)->compression = v; return OK; }

/* ---------------------------------------------------------------- matching */

int id3FingerMatch_Initialize(void **phMatch)
{
    OUT(phMatch);
    Match *m = calloc(1, sizeof(Match));
    m->kind = K_MATCH;
    m->rotation = 180;
    m->level = 4400;
    *phMatch = m;
    return OK;
}

int id3FingerMatch_Dispose(void *h) { CHECK(h, K_MATCH); ((Match *)h)->kind = 0; free(h); return OK; }
int id3FingerMatch_GetMaximumRotation(void *h, int *v) { CHECK(h, K_MATCH); OUT(v); *v = ((Match *)h)->rotation; return OK; }
int id3FingerMatch_SetMaximumRotation(void *h, int v) { CHECK(h, K_MATCH); ((Match *)h)->rotation = v; return OK; }
int id3FingerMatch_GetAcceptanceLevel(void *h, int *v) { CHECK(h, K_MATCH); OUT(v); *v = ((Match *)h)->level; return OK; }
int id3FingerMatch_SetAcceptanceLevel(void *h, int v) { CHECK(h, K_MATCH); ((Match *)h)->level = v; return OK; }
int id3FingerMatch_GetVerificationDetails(void *h, Details *d) { CHECK(h, K_MATCH); OUT(d); *d = ((Match *)h)->details; return OK; }

int id3FingerMatch_Compare(void *h, void *hTemplate1, void *hTemplate2, int *score)
{
    CHECK(h, K_MATCH); CHECK(hTemplate1, K_TEMPLATE); CHECK(hTemplate2, K_TEMPLATE); OUT(score);
    *score = Score(hTemplate1, hTemplate2);
    return OK;
}

/* The best view of the reference decides against the acceptance level. */
static int Decide(Match *m, Template *const *candidates, int candidateCount, const Record *reference, int *decision)
{
    if (reference->count == 0) return ERR_EMPTY;
    m->details.Score = -1;
    for (int c = 0; c < candidateCount; c++)
        for (int i = 0; i < reference->count; i++) {
            int s = Score(candidates[c], reference->item[i]);
            if (s > m->details.Score) { m->details.Score = s; m->details.BestViewIndex = i; }
        }
    m->details.SimilarityRate = m->details.Score / 100;
    *decision = m->details.Score >= m->level;
    return OK;
}

int id3FingerMatch_Verify(void *h, void *hTemplate, void *hFMR, int *decision)
{
    CHECK(h, K_MATCH); CHECK(hTemplate, K_TEMPLATE); CHECK(hFMR, K_TRECORD); OUT(decision);
    Template *t = hTemplate;
    return Decide(h, &t, 1, hFMR, decision);
}

int id3FingerMatch_VerifyRecord(void *h, void *hFMR1, void *hFMR2, int *decision)
{
    CHECK(h, K_MATCH); CHECK(hFMR1, K_TRECORD); CHECK(hFMR2, K_TRECORD); OUT(decision);
    if (((Record *)hFMR1)->count == 0) return ERR_EMPTY;
    return Decide(h, (Template *const *)((Record *)hFMR1)->item, ((Record *)hFMR1)->count, hFMR2, decision);
}

/* ---------------------------------------------------------------- enrolment */

int id3FingerEnroll_Initialize(void **phEnroll) { OUT(phEnroll); Enroll *e = calloc(1, sizeof(Enroll)); e->kind = K_ENROLL; *phEnroll = e; return OK; }

int id3FingerEnroll_Dispose(void *h)
{
    CHECK(h, K_ENROLL);
    Enroll *e = h;
    for (int i = 0; i < e->count; i++) { FreeTemplate(e->templates[i]); FreeImage(e->images[i]); }
    e->kind = 0;
    free(e);
    return OK;
}

int id3FingerEnroll_AddImage(void *h, void *hImage, void **hTemplate)
{
    CHECK(h, K_ENROLL); CHECK(hImage, K_IMAGE); OUT(hTemplate);
    Enroll *e = h;
    if (e->count >= ENROLL_LIMIT) return ERR_LIMITATION;
    if (((Image *)hImage)->width == 0) return ERR_EMPTY;
    e->images[e->count] = CloneImage(hImage);
    e->templates[e->count] = Extract(hImage);
    *hTemplate = CloneTemplate(e->templates[e->count++]);
    return OK;
}

int id3FingerEnroll_AddTemplate(void *h, void *hTemplate)
{
    CHECK(h, K_ENROLL); CHECK(hTemplate, K_TEMPLATE);
    Enroll *e = h;
    if (e->count >= ENROLL_LIMIT) return ERR_LIMITATION;
    e->images[e->count] = NULL;
    e->templates[e->count++] = CloneTemplate(hTemplate);
    return OK;
}

int id3FingerEnroll_GetImpressionCount(void *h, int *count) { CHECK(h, K_ENROLL); OUT(count); *count = ((Enroll *)h)->count; return OK; }

int id3FingerEnroll_GetQuality(void *h, int *quality)
{
    CHECK(h, K_ENROLL); OUT(quality);
    Enroll *e = h;
    int sum = 0;
    for (int i = 0; i < e->count; i++) sum += e->templates[i]->quality;
    *quality = e->count ? sum / e->count : 0;
    return OK;
}

int id3FingerEnroll_GetTemplates(void *h, void **hTemplates, int *count)
{
    CHECK(h, K_ENROLL); OUT(hTemplates); OUT(count);
    Enroll *e = h;
    int n = 0;
    for (int i = 0; i < e->count && n < *count; i++) hTemplates[n++] = CloneTemplate(e->templates[i]);
    *count = n;
    return OK;
}

int id3FingerEnroll_GetImages(void *h, void **hImages, int *count)
{
    CHECK(h, K_ENROLL); OUT(hImages); OUT(count);
    Enroll *e = h;
    int n = 0;
    for (int i = 0; i < e->count && n < *count; i++)
        if (e->images[i]) hImages[n++] = CloneImage(e->images[i]);
    *count = n;
    return OK;
}

int id3FingerEnroll_GetTemplateRecord(void *h, int maxTemplateCount, void **hRecord)
{
    CHECK(h, K_ENROLL); OUT(hRecord);
    Enroll *e = h;
    Record *r = NewRecord(K_TRECORD);
    for (int i = 0; i < e->count && i < maxTemplateCount; i++) RecordAdd(r, CloneTemplate(e->templates[i]), 1);
    *hRecord = r;
    return OK;
}

int id3FingerEnroll_GetImageRecord(void *h, int maxImageCount, void **hRecord)
{
    CHECK(h, K_ENROLL); OUT(hRecord);
    Enroll *e = h;
    Record *r = NewRecord(K_IRECORD);
    for (int i = 0; i < e->count && r->count < maxImageCount; i++)
        if (e->images[i]) RecordAdd(r, CloneImage(e->images[i]), 1);
    *hRecord = r;
    return OK;
}

/* ---------------------------------------------------------------- capture and scanner */

static int ScannerPresent(void)
{
    const char *path = getenv("ID3_SCANNER_IMAGE");
    return path && access(path, R_OK) == 0;
}

static int ReadScanner(Image **image)
{
    if (!ScannerPresent()) return ERR_PARAMETER;
    return id3FingerImage_FromFile(getenv("ID3_SCANNER_IMAGE"), 1, (void **)image);
}

static int NewCapture(void **phCapture)
{
    OUT(phCapture);
    Capture *c = calloc(1, sizeof(Capture));
    c->kind = K_CAPTURE;
    c->scanner.kind = K_SCANNER;
    c->scanner.enabled = 1;
    c->scanner.capture = c;
    strcpy(c->scanner.info.Name, "Virtual Scanner");
    c->scanner.info.TypeID = 1;
    *phCapture = c;
    return OK;
}

int id3FingerCapture_Initialize(void **phCapture) { return NewCapture(phCapture); }
int id3FingerCapture_InitializeEx(int scannerModel, void **phCapture) { int rc = NewCapture(phCapture); if (rc == OK) ((Capture *)*phCapture)->scanner.info.Model = scannerModel; return rc; }
int id3FingerCapture_BeginInitialize(void **phCapture) { return NewCapture(phCapture); }

int id3FingerCapture_Dispose(void *h)
{
    CHECK(h, K_CAPTURE);
    FreeImage(((Capture *)h)->last);
    ((Capture *)h)->kind = 0;
    free(h);
    return OK;
}

int id3FingerCapture_SetStatusChangedEvent(void *h, CaptureCallback callback, void *context) { CHECK(h, K_CAPTURE); ((Capture *)h)->statusChanged = callback; ((Capture *)h)->statusContext = context; return OK; }
int id3FingerCapture_SetScannerAddedEvent(void *h, ScannerCallback callback, void *context) { CHECK(h, K_CAPTURE); ((Capture *)h)->added = callback; return OK; }
int id3FingerCapture_SetScannerRemovedEvent(void *h, ScannerCallback callback, void *context) { CHECK(h, K_CAPTURE); ((Capture *)h)->removed = callback; return OK; }

/* Reads the scanner's image and raises ImageCaptured with it; the capture keeps the image. */
static int CaptureOnce(Capture *c)
{
    Image *im;
    if (!c->scanner.enabled) return ERR_PARAMETER;
    int rc = ReadScanner(&im);
    if (rc != OK) return rc;
    FreeImage(c->last);
    c->last = im;
    im->info = c->scanner.info;
    c->capturing = c->scanner.capturing = 1;
    c->status = c->scanner.status = 4;
    if (c->statusChanged) c->statusChanged(c->statusContext, c, 4, im);
    return OK;
}

int id3FingerCapture_Start(void *h) { CHECK(h, K_CAPTURE); return CaptureOnce(h); }

int id3FingerCapture_Stop(void *h)
{
    CHECK(h, K_CAPTURE);
    Capture *c = h;
    c->capturing = c->scanner.capturing = 0;
    c->status = c->scanner.status = 0;
    return OK;
}

int id3FingerCapture_CaptureImage(void *h, void **phImage)
{
    CHECK(h, K_CAPTURE); OUT(phImage);
    Image *im;
    int rc = ReadScanner(&im);
    if (rc == OK) { im->info = ((Capture *)h)->scanner.info; *phImage = im; }
    return rc;
}

int id3FingerCapture_GetDeviceCount(void *h, int *count) { CHECK(h, K_CAPTURE); OUT(count); *count = ScannerPresent(); return OK; }

int id3FingerCapture_GetScanners(void *h, void **scanners, int *count)
{
    CHECK(h, K_CAPTURE); OUT(scanners); OUT(count);
    int n = *count > 0 && ScannerPresent() ? 1 : 0;
    if (n) scanners[0] = &((Capture *)h)->scanner;
    *count = n;
    return OK;
}

int id3FingerCapture_IsCapturing(void *h, int *v) { CHECK(h, K_CAPTURE); OUT(v); *v = ((Capture *)h)->capturing; return OK; }
int id3FingerCapture_GetStatus(void *h, int *v) { CHECK(h, K_CAPTURE); OUT(v); *v = ((Capture *)h)->status; return OK; }

int id3FingerScanner_IsEnabled(void *h, int *v) { CHECK(h, K_SCANNER); OUT(v); *v = ((Scanner *)h)->enabled; return OK; }
int id3FingerScanner_SetEnabled(void *h, int v) { CHECK(h, K_SCANNER); ((Scanner *)h)->enabled = v != 0; return OK; }
int id3FingerScanner_GetScannerInfo(void *h, ScannerInfo *v) { CHECK(h, K_SCANNER); OUT(v); *v = ((Scanner *)h)->info; return OK; }
int id3FingerScanner_IsCapturing(void *h, int *v) { CHECK(h, K_SCANNER); OUT(v); *v = ((Scanner *)h)->capturing; return OK; }
int id3FingerScanner_GetCaptureStatus(void *h, int *v) { CHECK(h, K_SCANNER); OUT(v); *v = ((Scanner *)h)->status; return OK; }
int id3FingerScanner_StartCapture(void *h) { CHECK(h, K_SCANNER); return CaptureOnce(((Scanner *)h)->capture); }
int id3FingerScanner_StopCapture(void *h) { CHECK(h, K_SCANNER); return id3FingerCapture_Stop(((Scanner *)h)->capture); }
