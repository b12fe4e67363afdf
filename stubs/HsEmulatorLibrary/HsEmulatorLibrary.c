/*
 * Stand-in for the native emulator update library HsEmulatorLibrary.dll (src/IDE/Src/DeviceUpdateDll.cs).
 * It writes nothing to a device: it keeps in memory the chip ids and image versions that HS_EmulatorUpdateMcuBin
 * was given and reports them from GetCurEmulatorBinVersion, with the status codes the IDE tests.
 * Built to libHsEmulatorLibrary.so by stubs/Stubs.csproj.
 */
#include <stdint.h>

#define BIN_FILE_UPDATE_SUCCESS     0x1000      /* 芯片升级成功 */
#define RBF_FILE_UPDATE_SUCCESS     0x2000      /* RBF文件烧录成功 */
#define BIN_FILE_LENGTH_CHECK_FAIL  0x0010      /* BIN文件长度检测失败 */
#define MAX_CHIPS                   255         /* 数量只占 fileBuffer[0] 一个字节 */

static uint16_t chipIds[MAX_CHIPS];
static uint8_t chipVersions[MAX_CHIPS];
static int chipCount = 0;

uint32_t HS_EmulatorGetstate(void)
{
    return BIN_FILE_UPDATE_SUCCESS;
}

/* fileBuffer[0] = 芯片数量, idVerBuffer[i] = id | version << 16 */
uint32_t GetCurEmulatorBinVersion(uint8_t *fileBuffer, uint32_t *idVerBuffer)
{
    int i;
    fileBuffer[0] = (uint8_t)chipCount;
    for (i = 0; i < chipCount; i++) {
        idVerBuffer[i] = (uint32_t)chipIds[i] | ((uint32_t)chipVersions[i] << 16);
    }
    return BIN_FILE_UPDATE_SUCCESS;
}

/* 记录写入的芯片 id 和版本 (已有的 id 更新版本) */
uint32_t HS_EmulatorUpdateMcuBin(uint8_t *fileBuffer, uint32_t fileAddr, uint32_t fileLength,
                                 uint16_t deviceID, uint8_t binVersion, uint8_t reset)
{
    int i;
    (void)fileAddr;
    (void)reset;
    if (fileBuffer == 0 || fileLength == 0) {
        return BIN_FILE_LENGTH_CHECK_FAIL;
    }
    for (i = 0; i < chipCount; i++) {
        if (chipIds[i] == deviceID) {
            chipVersions[i] = binVersion;
            return BIN_FILE_UPDATE_SUCCESS;
        }
    }
    if (chipCount < MAX_CHIPS) {
        chipIds[chipCount] = deviceID;
        chipVersions[chipCount] = binVersion;
        chipCount++;
    }
    return BIN_FILE_UPDATE_SUCCESS;
}

uint32_t HS_EmulatorUpdateFpgaRbf(uint8_t fileAddr, uint32_t fileLength, uint8_t *fileBuffer)
{
    (void)fileAddr;
    (void)fileLength;
    (void)fileBuffer;
    return RBF_FILE_UPDATE_SUCCESS;
}
