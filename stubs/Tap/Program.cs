// Stand-in for the TAP driver installers tap-windows-9.21.2.exe and tap-windows-9.9.2_3.exe: no
// driver is installed. It records in the /D=<folder> it is given which installer ran and with what
// arguments (tap-install.log).
using System;
using System.IO;
using System.Linq;
using System.Reflection;

internal static class Program
{
    private static void Main(string[] args)
    {
        string folder = args.Where(arg => arg.StartsWith("/D=")).Select(arg => arg.Substring(3)).LastOrDefault();
        if (folder == null)
        {
            Console.Error.WriteLine("usage: /S /D=<folder>");
            Environment.Exit(2);
        }
        File.AppendAllText(Path.Combine(folder, "tap-install.log"),
            Path.GetFileName(Assembly.GetEntryAssembly().Location) + " " + string.Join(" ", args) + Environment.NewLine);
    }
}
