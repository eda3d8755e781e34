/*
 * Sends commands from the command line to the SwfScrollPlayer process. "start" launches it with
 * args[1], "stop" kills one running instance, and "prev" or "next" writes a one-byte code (1 or 2)
 * into the named shared memory block "shareMemory". That write is coordinated by two named
 * semaphores: the code waits on "WriteMap" before writing and releases "ReadMap" afterwards.
 * Exceptions are appended to log.txt instead of being reported.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using System.Threading;

namespace PlayerStarter
{
    class Program
    {
        [DllImport("Kernel32.dll")]
        private static extern IntPtr OpenFileMapping(uint dwDesiredAccess, int bInheritHandle, String lpName);
        [DllImport("Kernel32.dll")]
        private static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, uint dwNumberOfBytesToMap);
        private const int FILE_MAP_ALL_ACCESS = 0x0002;
        private const int FILE_MAP_WRITE = 0x0002;
        static void Main(string[] args)
        {
            // With no arguments, nothing happens and the program exits silently.
            if (args.Length == 0)
            {
                return;
            }

            try
            {
                if (args[0] == "start")
                {
                    // A missing second argument throws IndexOutOfRangeException, which the catch
                    // below logs.
                    System.Diagnostics.Process.Start("SwfScrollPlayer.exe", args[1]);
                }
                else if (args[0] == "stop")
                {
                    System.Diagnostics.Process[] process = System.Diagnostics.Process.GetProcessesByName("SwfScrollPlayer");
                    if (process.Length > 0)
                    {
                        // If several instances are running, only the first one returned is killed.
                        process[0].Kill();
                    }
                }
                else if (args[0] == "prev")
                {
                    byte[] data = { 1 };
                    WriteMemory(data);
                }
                else if (args[0] == "next")
                {
                    byte[] data = { 2 };
                    WriteMemory(data);
                }
            }
            catch (Exception e)
            {
                WriteLog(e.ToString());
            }
        }

        static void WriteMemory(byte[] data)
        {
            try
            {
                Semaphore writeMap = Semaphore.OpenExisting("WriteMap");
                Semaphore readMap = Semaphore.OpenExisting("ReadMap");
                // A byte count of 0 maps the view from offset 0 to the end of the mapping.
                IntPtr pointer = MapViewOfFile(OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "shareMemory"), FILE_MAP_WRITE, 0, 0, 0);
                // Blocks with no timeout until WriteMap can be acquired. OpenExisting throws, and
                // the error is logged, if either semaphore does not exist.
                writeMap.WaitOne();
                Copy(data, pointer);
                readMap.Release();
            }
            catch(Exception e)
            {
                WriteLog(e.ToString());
            }
        }

        static unsafe void Copy(byte[] byteSrc, IntPtr dst)
        {
            // Pinning keeps the array from moving while bytes are copied through raw pointers to
            // the start of dst.
            fixed (byte* pRef = byteSrc)
            {
                byte* pT = (byte*)dst;
                byte* pF = pRef;
                for (int i = 0; i < byteSrc.Length; ++i)
                    *pT++ = *pF++;
            }
        }

        static void WriteLog(string msg)
        {
            // The second argument, true, makes the writer append. The path is relative to the
            // current working directory.
            StreamWriter writer = new StreamWriter("log.txt", true, Encoding.UTF8);
            writer.WriteLine(msg);
            writer.Close();
        }
    }
}
