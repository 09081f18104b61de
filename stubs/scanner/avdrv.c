/*
 * Stand-in for a scanner and its driver (a device, so not rebuilt): a shared library with the
 * driver entry points LibScanner calls. Built twice: avdrv200.so has the protocol 200 (AV*) entry
 * points and the protocol 100 ones, avdrv100.so only the protocol 100 ones.
 * The device is described by "device.ini" beside the loaded library (key=value lines: Vendor,
 * Model, FW, SN, Boot, ErrorCode, NvmVersion, PadScanCount, ADFSingleModeScanCount,
 * ADFDuplexModeScanCount, FletbedScanCount, RollerCount, MultifeedCount, JamCount,
 * PickupRollerCount); it is read again on every call, so edits show up at once.
 * Return values: AV* give 0 on success, else the device's error code or -1; the others give
 * 1 (TRUE) or 0.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#pragma pack(push, 1)
typedef struct {
    uint16_t Version, Size;
    char *pVendorName, *pModelName, *pFWVersion, *pPortType, *pPortAddress;
    uint16_t BaseRes;
    uint32_t FlatbedMaxWidth, FlatbedMaxLength, ADFMaxWidth, ADFMaxLength, XPAMaxWidth, XPAMaxLength;
    uint16_t FlatbedMinWidth, FlatbedMinLength, ADFMinWidth, ADFMinLength, XPAMinWidth, XPAMinLength;
    char Reserved[2];
    uint8_t LongPageLengthIndex;
    char Reserved3[3];
    uint32_t ImageType, DeviceType, ScanMethod;
    uint16_t OpticalRes, ADFMotorRes, FlatbedMotorRes;
    uint8_t ResolutionIndex, HalftoneNum;
    char HalftoneIndex[8];
    uint8_t ErrorDiffusionNum;
    char DiffusionIndex[8];
    uint8_t LineartPixelBound, GrayPixelBound, ColorPixelBound, HalftonePixelBound, DiffusionPixelBound,
        Gray4bitsPixelBound, ButtonFunctionNumber, UltraSonicSensorCount;
    char Reserved2[2];
    uint8_t YCbCrCapability;
    uint16_t MinimumRes;
    uint8_t Background[9], ApplyLearningData;
    char Reserved0[10];
    uint32_t ScannerCapability[5];
    char Reserved1[64];
} DEVICEABILITY_VER200;

/* The counters and serial shared by every NVM layout, from PadScanCount to PowerOnTime; also
   the layout of NVMDATA (protocol 100), whose last fields have other names. */
typedef struct {
    uint32_t PadScanCount, ADFSingleModeScanCount, ADFDuplexModeScanCount, FletbedScanCount;
    uint16_t Edges[6], BornMonth, BornDay, BornYear, FirstScanMonth, FirstScanDay, FirstScanYear,
        VerticalMagnification, HorizontalMagnification;
    uint8_t CCDType, ScanSpeed;
    char SN[24];
    uint16_t PowerSavingTime;
    uint8_t Reserved;
    uint32_t RollerCount, MultifeedCount, JamCount;
    uint8_t ReserveForFirmware;
    char IdentifyInfo[16], FormalName[16];
    uint8_t byte122, PreFeed, PreFeedTime, FunctionIndex;
    uint16_t PowerOffTime;
    uint32_t PowerOnTime;
} NVM_BODY;

typedef struct { uint16_t CtrlID; uint8_t Version; uint8_t Size; NVM_BODY b; } NVMDATA_VER100;

typedef struct {
    uint16_t CtrlID; uint8_t Version; uint16_t Size; NVM_BODY b;
    uint32_t ReverseRollerCount, PickupRollerCount, PadLife, ReverseRollerLife, PickupRollerLife;
    uint16_t ERPSettingTime;
    uint32_t ADFRollerLife, FrictionRollerCount, FrictionRollerLife;
    uint8_t LowInkCartridgeWarning;
    uint32_t CleanCounter;
    char Reserved1[89];
} NVMDATA_VER200;

typedef struct {
    char VendorName[12], ModelName[20], FirmwareVersion[8], PortType[12], PortAddress[8], HalftoneIndex[8];
    uint32_t ScannerCapability, DriverFunctionSupport, ReserveA;
    uint16_t FlatbedMaxWidth, FlatbedMaxLength, ADFMaxWidth, ADFMaxLength, OpticalRes, MaxGrayXRes,
        MaxGrayYRes, MaxColorXRes, MaxColorYRes, ImageType, ScanMethod, ReserveB;
    uint8_t ChannelsPerPixel, BitsPerChannel, HalftoneNum, ErrorDiffusionNum, LineartPixelBound,
        GrayPixelBound, ColorPixelBound, HalftonePixelBound, ErrorDiffusionPixelBound, Gray4bitsPixelBound;
    uint32_t ScannerCapability2, DriverFunctionSupport2;
    uint16_t TransparencyMaxWidth, TransparencyMaxLength, MaxShadingTarget;
    uint8_t ButtonNumber;
    uint16_t ExtIndex;
    uint8_t YCbCrCapability, UltraSonicSensorCount;
    uint32_t ScannerCapability3;
    uint8_t bLightSource, bBackgroundColor;
    char Reserved[3];
} SCANNERABILITYEX;

#pragma pack(pop)

typedef struct { char key[64], value[128]; } entry;
typedef struct { entry e[64]; int n; } device;

static void load_device(device *d)
{
    Dl_info info;
    char path[4096], line[256];
    d->n = 0;
    if (!dladdr((void *)load_device, &info) || info.dli_fname == NULL) return;
    snprintf(path, sizeof path, "%s", info.dli_fname);
    char *slash = strrchr(path, '/');
    strcpy(slash ? slash + 1 : path, "device.ini");
    FILE *f = fopen(path, "r");
    if (f == NULL) return;
    while (fgets(line, sizeof line, f) && d->n < 64) {
        line[strcspn(line, "\r\n")] = 0;
        char *eq = strchr(line, '=');
        if (eq == NULL) continue;
        *eq = 0;
        snprintf(d->e[d->n].key, 64, "%.63s", line);
        snprintf(d->e[d->n].value, 128, "%.127s", eq + 1);
        d->n++;
    }
    fclose(f);
}

static const char *text(device *d, const char *key, const char *def)
{
    for (int i = 0; i < d->n; i++)
        if (strcmp(d->e[i].key, key) == 0) return d->e[i].value;
    return def;
}

static long num(device *d, const char *key, long def)
{
    const char *v = text(d, key, NULL);
    return v ? strtol(v, NULL, 0) : def;
}

static void fill_body(device *d, NVM_BODY *b)
{
    b->PadScanCount = num(d, "PadScanCount", 0);
    b->ADFSingleModeScanCount = num(d, "ADFSingleModeScanCount", 0);
    b->ADFDuplexModeScanCount = num(d, "ADFDuplexModeScanCount", 0);
    b->FletbedScanCount = num(d, "FletbedScanCount", 0);
    b->RollerCount = num(d, "RollerCount", 0);
    b->MultifeedCount = num(d, "MultifeedCount", 0);
    b->JamCount = num(d, "JamCount", 0);
    strncpy(b->SN, text(d, "SN", ""), sizeof b->SN);
    strncpy(b->FormalName, text(d, "Model", ""), sizeof b->FormalName);
}

/* ---- protocol 100 ---- */
int InitializeDriver(void) { return 1; }
int TerminateDriver(void) { return 1; }

int InitializeScanner(void)
{
    device d;
    load_device(&d);
    return num(&d, "Boot", 1) != 0;
}

int GetLastStatusCode(void *reserved, uint32_t *status)
{
    device d;
    load_device(&d);
    *status = (uint32_t)num(&d, "ErrorCode", 0);
    return 1;
}

int GetScannerAbilityEx(SCANNERABILITYEX *a)
{
    device d;
    load_device(&d);
    memset(a, 0, sizeof *a);
    strncpy(a->VendorName, text(&d, "Vendor", ""), sizeof a->VendorName);
    strncpy(a->ModelName, text(&d, "Model", ""), sizeof a->ModelName);
    strncpy(a->FirmwareVersion, text(&d, "FW", ""), sizeof a->FirmwareVersion);
    strncpy(a->PortType, "USB", sizeof a->PortType);
    a->OpticalRes = 600;
    a->ADFMaxWidth = 8500;
    a->ADFMaxLength = 14000;
    return 1;
}

int ReadNvmData(NVM_BODY *n)
{
    device d;
    load_device(&d);
    memset(n, 0, sizeof *n);
    fill_body(&d, n);
    return 1;
}

#ifdef PROTOCOL200
/* ---- protocol 200 ---- */
int AVInitializeDriver(uint32_t apid) { return 0; }
int AVTerminateDriver(uint32_t apid) { return 0; }
int AVTerminateDevice(uint32_t apid, void *device_handle) { return 0; }

int AVInitializeDevice(uint32_t apid, void *identify, void *device_handle)
{
    device d;
    load_device(&d);
    return num(&d, "Boot", 1) != 0 ? 0 : -1;
}

int AVDeviceStatus(uint32_t apid, void *device_handle)
{
    device d;
    load_device(&d);
    return (int)num(&d, "ErrorCode", 0);
}

int AVGetDeviceAbility(uint32_t apid, void *device_handle, void **ability)
{
    device d;
    load_device(&d);
    DEVICEABILITY_VER200 *a = calloc(1, sizeof *a);
    a->Version = 200;
    a->Size = sizeof *a;
    a->pVendorName = strdup(text(&d, "Vendor", ""));
    a->pModelName = strdup(text(&d, "Model", ""));
    a->pFWVersion = strdup(text(&d, "FW", ""));
    a->pPortType = strdup("USB");
    a->pPortAddress = strdup("");
    a->BaseRes = 300;
    a->OpticalRes = 600;
    a->ADFMaxWidth = 8500;
    a->ADFMaxLength = 14000;
    *ability = a;
    return 0;
}

int AVReadNVMData(uint32_t apid, void *device_handle, void **data, uint32_t tag, int64_t *reserved)
{
    device d;
    load_device(&d);
    if (num(&d, "NvmVersion", 200) == 200) {
        NVMDATA_VER200 *n = calloc(1, sizeof *n);
        n->Version = 200;
        n->Size = sizeof *n;
        fill_body(&d, &n->b);
        n->PickupRollerCount = num(&d, "PickupRollerCount", 0);
        *data = n;
    } else {
        NVMDATA_VER100 *n = calloc(1, sizeof *n);
        n->Version = 100;
        n->Size = sizeof *n;
        fill_body(&d, &n->b);
        *data = n;
    }
    return 0;
}

int AVMemFree(uint32_t apid, void *buffer)
{
    DEVICEABILITY_VER200 *a = buffer;
    if (buffer != NULL && a->Version == 200 && a->Size == sizeof *a) {
        free(a->pVendorName); free(a->pModelName); free(a->pFWVersion); free(a->pPortType); free(a->pPortAddress);
    }
    free(buffer);
    return 0;
}
#endif
