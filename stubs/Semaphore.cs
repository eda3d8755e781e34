// Stand-in off Windows for the named semaphores Program shares with the player, over POSIX sem_open.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace PlayerStarter
{
    class Semaphore
    {
        [DllImport("libc")]
        private static extern IntPtr sem_open(string name, int oflag);
        [DllImport("libc")]
        private static extern int sem_wait(IntPtr sem);
        [DllImport("libc")]
        private static extern int sem_post(IntPtr sem);
        private IntPtr handle;

        public static Semaphore OpenExisting(string name)
        {
            Semaphore semaphore = new Semaphore();
            semaphore.handle = sem_open("/" + name, 0);
            if (semaphore.handle == IntPtr.Zero)
            {
                throw new WaitHandleCannotBeOpenedException("No semaphore named " + name);
            }
            return semaphore;
        }

        public void WaitOne()
        {
            // Retries when a signal interrupts the wait.
            while (sem_wait(handle) != 0)
            {
            }
        }

        public void Release()
        {
            sem_post(handle);
        }
    }
}
