using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

public class InstallTapTests
{
    private const string Version = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion";
    private const string Layers = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers";
    private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

    private static string Install(string windowsVersion)
    {
        Registry.SetValue(Version, "CurrentVersion", windowsVersion);
        Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\AppCompatFlags").Close();
        Registry.CurrentUser.DeleteSubKeyTree(Layers, false);
        File.Delete(Dir + "tap-install.log");
        Type.GetType("InstallTap.Program, InstallTap").GetMethod("Main").Invoke(null, new object[] { new string[0] });
        return File.ReadAllText(Dir + "tap-install.log").Trim();
    }

    private static object CompatibilityFlag()
    {
        RegistryKey key = Registry.CurrentUser.OpenSubKey(Layers);
        return key == null ? null : key.GetValue(Dir + "VPN Monster.exe");
    }

    [Fact]
    public void InstallsTheNewDriverSilentlyFromVersion6()
    {
        Assert.Equal("tap-windows-9.21.2.exe /S /D=" + Dir, Install("6.1"));
        Assert.True(File.Exists(Path.GetTempPath() + "tap-windows-9.21.2.exe"));
        Assert.Equal("~ RUNASADMIN", CompatibilityFlag());
    }

    [Fact]
    public void InstallsTheOldDriverWithoutCompatibilityFlagBelowVersion6()
    {
        Assert.Equal("tap-windows-9.9.2_3.exe /S /D=" + Dir, Install("5.1"));
        Assert.Null(CompatibilityFlag());
    }
}
