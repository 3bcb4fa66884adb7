using System;
using System.IO;

namespace RenteMex
{
    // A WinExe has no console: the whole program logs with Console.WriteLine, so Init points the
    // console's output at a log file beside the program.
    public static class VLog
    {
        private static readonly string LogPath = AppDomain.CurrentDomain.BaseDirectory + "log.txt";

        public static void Init()
        {
            var writer = new StreamWriter(LogPath, true) { AutoFlush = true };
            Console.SetOut(TextWriter.Synchronized(writer));
        }

        public static void Log(string message)
        {
            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + message);
        }
    }
}
