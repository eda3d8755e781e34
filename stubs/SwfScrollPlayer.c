/* Stand-in for the player SwfScrollPlayer.exe: shows FILE's page number and turns pages on the codes
   that `prev` (1) and `next` (2) write to "shareMemory". */
#include <fcntl.h>
#include <semaphore.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/mman.h>
#include <unistd.h>

#define OBJECTS "/dev/shm/shareMemory /dev/shm/sem.WriteMap /dev/shm/sem.ReadMap"

int main(int argc, char **argv)
{
    int fds[2];
    system("rm -f " OBJECTS);
    /* POSIX keeps named objects after a kill: a shell removes them once this process's end of the pipe closes. */
    pipe(fds);
    if (fork() == 0)
    {
        dup2(fds[0], 0);
        close(fds[1]);
        execl("/bin/sh", "sh", "-c", "read x; rm -f " OBJECTS, (char *)NULL);
    }
    close(fds[0]);
    int fd = shm_open("/shareMemory", O_CREAT | O_RDWR, 0666);
    ftruncate(fd, 1);
    volatile unsigned char *code = mmap(NULL, 1, PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
    sem_t *writeMap = sem_open("/WriteMap", O_CREAT, 0666, 1);
    sem_t *readMap = sem_open("/ReadMap", O_CREAT, 0666, 0);
    int page = 1;
    setvbuf(stdout, NULL, _IOLBF, 0);
    printf("%s page %d\n", argv[1], page);
    for (;;)
    {
        while (sem_wait(readMap) != 0)
        {
        }
        if (*code == 1 && page > 1)
            page--;
        else if (*code == 2)
            page++;
        printf("%s page %d\n", argv[1], page);
        sem_post(writeMap);
    }
}
