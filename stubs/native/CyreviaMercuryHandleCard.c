/*
 * STAND-IN for the card reader library CyreviaMercuryHandleCard.dll and its cards, which cannot be
 * had here. The card in the reader is the file named by the environment variable MCRD_CARD; no
 * file, no card. The file holds, in this order: the serial number (4 bytes, little-endian), the
 * tag byte, the card data that TMCrdDataCardSimple describes (855 bytes) and the biometric record
 * that TCrdBiometricData describes (1054 bytes). A finger is written into that record and read
 * back from it; the dynamic-sector bytes name the nine sectors 8 to 16 that hold it.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define CARD_DATA_SIZE 855
#define BIO_SIZE 1054
#define CARD_SIZE (5 + CARD_DATA_SIZE + BIO_SIZE)
#define ERR_NO_CARD 1
#define ERR_WRONG_CARD 2
#define ERR_NO_FILE 3

static unsigned char gCard[CARD_SIZE];

static int LoadCard(void)
{
    const char *path = getenv("MCRD_CARD");
    FILE *f = path ? fopen(path, "rb") : NULL;
    if (!f) return 0;
    memset(gCard, 0, sizeof gCard);
    size_t n = fread(gCard, 1, sizeof gCard, f);
    fclose(f);
    return n >= 5;
}

static int SaveCard(void)
{
    FILE *f = fopen(getenv("MCRD_CARD"), "wb");
    if (!f) return 0;
    fwrite(gCard, 1, sizeof gCard, f);
    fclose(f);
    return 1;
}

static unsigned int Serial(void)
{
    return gCard[0] | gCard[1] << 8 | gCard[2] << 16 | (unsigned int)gCard[3] << 24;
}

int MCrd_Init(unsigned char port, int boud, unsigned char samIndex) { return 0; }

int MCrd_InitCCR(unsigned char deviceType, unsigned char port1, unsigned char port2) { return 0; }

int MCrd_SetSectorAttributes(unsigned char sectSGC, unsigned char sectGeneral) { return 0; }

int MCrd_Close(void) { return 0; }

int MCrd_LoadTemplateSettings(const char *templateFile)
{
    return templateFile && access(templateFile, R_OK) == 0 ? 0 : ERR_NO_FILE;
}

int MCrd_DetectCard(unsigned int *serialNumber, unsigned char *tagByte)
{
    if (!LoadCard()) return ERR_NO_CARD;
    *serialNumber = Serial();
    *tagByte = gCard[4];
    return 0;
}

int MCrd_ReadSimpleCard(unsigned int *serialNumber, unsigned char tagByte, unsigned char versionDataCard, void *dataCard)
{
    if (!LoadCard()) return ERR_NO_CARD;
    if (*serialNumber != Serial()) return ERR_WRONG_CARD;
    memcpy(dataCard, gCard + 5, CARD_DATA_SIZE);
    return 0;
}

int MCrd_ReadBaseCards(int serialNumber, unsigned char tagByte, unsigned char versionDataCard, void *dataCard)
{
    if (!LoadCard()) return ERR_NO_CARD;
    if ((unsigned int)serialNumber != Serial()) return ERR_WRONG_CARD;
    memcpy(dataCard, gCard + 5, CARD_DATA_SIZE);
    return 0;
}

int MCrd_UpdateFingerEx(unsigned int serialNumber, unsigned short issId, unsigned short appId, unsigned char versionBioData,
                        const void *bioData, unsigned char flagAttributes, unsigned char *sector)
{
    if (!LoadCard()) return ERR_NO_CARD;
    if (serialNumber != Serial()) return ERR_WRONG_CARD;
    memcpy(gCard + 5 + CARD_DATA_SIZE, bioData, BIO_SIZE);
    if (!SaveCard()) return ERR_NO_CARD;
    for (int i = 0; sector && i < 9; i++) sector[i] = (unsigned char)(8 + i);
    return 0;
}

int MCrd_UpdateFinger(unsigned int serialNumber, unsigned short issId, unsigned short appId, unsigned char versionBioData,
                      const void *bioData, unsigned char flagAttributes)
{
    return MCrd_UpdateFingerEx(serialNumber, issId, appId, versionBioData, bioData, flagAttributes, NULL);
}

int MCrd_ReadFinger(unsigned int serialNumber, unsigned short issId, unsigned short appId, unsigned char versionBioData,
                    void *bioData, unsigned char flagAttributes)
{
    if (!LoadCard()) return ERR_NO_CARD;
    if (serialNumber != Serial()) return ERR_WRONG_CARD;
    memcpy(bioData, gCard + 5 + CARD_DATA_SIZE, BIO_SIZE);
    return 0;
}
