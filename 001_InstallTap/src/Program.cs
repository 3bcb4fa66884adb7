/*
 * Picks a TAP driver installer based on the Windows version read from the registry, copies it from
 * the Tap folder beside the program into the temp folder, and runs it with the program folder as
 * its target, waiting for it to exit. On version 6 or later it also marks VPN Monster.exe to run
 * as administrator in the current user's compatibility layers.
 */
namespace InstallTap
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;
    using System.Globalization;

    internal class Program
    {
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        const int SW_HIDE = 0;
        const int SW_SHOW = 5;

        public static void Main(string[] args)
        {
            var handle = GetConsoleWindow();

            ShowWindow(handle, SW_HIDE);
            Console.WriteLine("Installing TAP");
            const string regPath = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
            // Invariant culture keeps the dot as decimal separator, so a value such as 6.1 parses
            // the same on any locale.
            var version = double.Parse(Registry.LocalMachine.OpenSubKey(regPath).GetValue("CurrentVersion").ToString(), NumberStyles.Any, CultureInfo.InvariantCulture);
            var process = new Process();
            var installerFilename = version < 6
                                 ? "tap-windows-9.9.2_3.exe"
                                 : "tap-windows-9.21.2.exe";

            // Overwrites any earlier copy left in the temp folder.
            File.Copy(AppDomain.CurrentDomain.BaseDirectory + "Tap\\" + installerFilename, Path.GetTempPath() + installerFilename, true);
            
            if (version >= 6)
            {
                // Failures writing the compatibility flag are swallowed, so installation still
                // proceeds.
                try
                {
                    var key = Registry.CurrentUser.CreateSubKey(regPath + "\\AppCompatFlags");
                    var subKey = key.OpenSubKey("Layers", true) ?? key.CreateSubKey("Layers");
                    subKey.SetValue(AppDomain.CurrentDomain.BaseDirectory + "VPN Monster.exe", "~ RUNASADMIN"); // Runs VPN monster as Admin 
                }
                catch (Exception)
                {
                }
            }

            process.StartInfo.FileName = Path.GetTempPath() + installerFilename;
            process.StartInfo.Arguments = "/S /D=" + AppDomain.CurrentDomain.BaseDirectory;
            process.Start();
            // Blocks until the installer exits, so Main returns only after installation finishes.
            process.WaitForExit();
        }
    }
}
