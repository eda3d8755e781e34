/* Stand-in for Kernel32's OpenFileMapping and MapViewOfFile off Windows, over POSIX shared memory. */
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <sys/mman.h>
#include <sys/stat.h>

void *OpenFileMapping(unsigned access, int inherit, const char *name)
{
    char path[256];
    snprintf(path, sizeof path, "/%s", name);
    int fd = shm_open(path, O_RDWR, 0);
    return fd < 0 ? NULL : (void *)(intptr_t)(fd + 1);
}

void *MapViewOfFile(void *mapping, unsigned access, unsigned offsetHigh, unsigned offsetLow, unsigned bytes)
{
    int fd = (int)(intptr_t)mapping - 1;
    struct stat st;
    if (bytes == 0)
        bytes = fstat(fd, &st) == 0 ? st.st_size : 0;
    void *view = bytes ? mmap(NULL, bytes, PROT_READ | PROT_WRITE, MAP_SHARED, fd, ((off_t)offsetHigh << 32) | offsetLow) : MAP_FAILED;
    return view == MAP_FAILED ? NULL : view;
}
