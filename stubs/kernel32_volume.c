/*
 * Stand-in for kernel32's GetVolumeInformation, which Mono on Linux does not have.
 * Transport.dll.config maps that one entry point of kernel32.dll to this library (a Mono dllmap
 * with a dllentry); LicenseChecker reads the volume serial through it for the host fingerprint.
 * It answers from this machine's file system: the serial is the file system id (statfs f_fsid,
 * its two 32-bit halves folded into one) of the volume the asked root lies on, the longest file
 * name is f_namelen. A Windows root "X:\" names the drive before ":\", so "/:\" asks about "/".
 * Mono passes the strings as UTF-8 here. The build of 001_Transport compiles it when missing:
 *   gcc -shared -fPIC -O2 -o stubs/libkernel32_volume.so stubs/kernel32_volume.c
 */
#include <stdint.h>
#include <string.h>
#include <sys/vfs.h>

long long GetVolumeInformation(const char *rootPathName, char *volumeNameBuffer, uint32_t volumeNameSize,
                               uint32_t *volumeSerialNumber, uint32_t *maximumComponentLength,
                               uint32_t *fileSystemFlags, char *fileSystemNameBuffer, uint32_t fileSystemNameSize)
{
    char path[4096];
    struct statfs fs;
    uint32_t halves[2];
    size_t length = rootPathName ? strlen(rootPathName) : 0;

    if (length >= sizeof path)
        return 0;
    memcpy(path, rootPathName ? rootPathName : "", length);
    path[length] = 0;
    if (length >= 2 && path[length - 2] == ':' && path[length - 1] == '\\')
        path[length - 2] = 0;
    if (path[0] == 0)
        strcpy(path, "/");

    if (statfs(path, &fs) != 0)
        return 0;

    memcpy(halves, &fs.f_fsid, sizeof halves);
    if (volumeSerialNumber)
        *volumeSerialNumber = halves[0] ^ halves[1];
    if (maximumComponentLength)
        *maximumComponentLength = (uint32_t)fs.f_namelen;
    if (fileSystemFlags)
        *fileSystemFlags = 0;
    /* no volume label or file system name is read: both come back empty */
    if (volumeNameBuffer && volumeNameSize > 0)
        volumeNameBuffer[0] = 0;
    if (fileSystemNameBuffer && fileSystemNameSize > 0)
        fileSystemNameBuffer[0] = 0;
    return 1;
}
