using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RenteMex;

// Drives a real MainForm in the test process (under Xvfb), against the stand-ins that run.sh starts.
internal static class Harness
{
    public const string Code = "TESTCODE";
    public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
    public static readonly string Countries = Dir + "Countries";
    private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    // The state an earlier activation leaves: a saved code and its configs.
    public static void Prepare(Action<Settings> edit = null, bool configs = true)
    {
        File.Delete(Dir + "settings.xml");
        if (Directory.Exists(Countries))
            Directory.Delete(Countries, true);
        var settings = new Settings { Code = Code, EndDate = DateTime.UtcNow.AddDays(10).AddHours(5), ServerIp = "127.0.0.1" };
        if (edit != null)
            edit(settings);
        settings.Save();
        if (!configs)
            return;
        Directory.CreateDirectory(Countries);
        foreach (string template in Directory.GetFiles(Path.Combine(Dir, "../../../../stubs/api/configs"), "*.ovpn"))
            File.Copy(template, Path.Combine(Countries, "VPN_" + Code + "_" + Path.GetFileName(template)));
    }

    // A MainForm loaded from settings.xml as MainForm_Load does, without the background init.
    public static MainForm Form()
    {
        MainForm form = Track(new MainForm());
        Field<Settings>(form, "_settings").Load();
        Call(form, "LoadSettingsToControls");
        Call(form, "ChangeState", State.Disconnected);
        Call(form, "SetNIcon");
        return form;
    }

    // The tray icon is not one of the form's components: it goes with the form here, on the test's
    // thread, and not in a finalizer after the display has gone.
    public static MainForm Track(MainForm form)
    {
        form.Disposed += (sender, e) => Field<NotifyIcon>(form, "_nicon").Dispose();
        return form;
    }

    public static object Call(object target, string name, params object[] args)
    {
        try
        {
            return typeof(MainForm).GetMethod(name, Any).Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    public static void Click(object target, string handler)
    {
        Call(target, handler, null, EventArgs.Empty);
    }

    public static T Field<T>(object target, string name)
    {
        return (T)typeof(MainForm).GetField(name, Any).GetValue(target);
    }

    public static void SetField(object target, string name, object value)
    {
        typeof(MainForm).GetField(name, Any).SetValue(target, value);
    }

    public static string Resource(string name)
    {
        return typeof(MainForm).Assembly.GetType("RenteMex.Properties.Resources").GetProperty(name, Any).GetValue(null).ToString();
    }

    public static bool WaitFor(Func<bool> condition, int milliseconds = 30000)
    {
        for (DateTime end = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < end; Thread.Sleep(20))
        {
            Application.DoEvents();
            if (condition())
                return true;
        }
        return false;
    }

    // Runs action and answers each dialog it opens (message boxes and the program's own forms) with
    // answer; returns the texts each dialog showed.
    public static List<string> Dialogs(Action action, DialogResult answer = DialogResult.OK, Form owner = null)
    {
        var seen = new List<string>();
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f != owner).ToList())
            {
                // Mono's message box draws its text itself and keeps it in a field.
                var fields = dialog.GetType().GetFields(Any).Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(dialog));
                seen.Add(dialog.Text + "|" + string.Join("|", Texts(dialog).Concat(fields)));
                dialog.DialogResult = answer;
            }
        };
        timer.Start();
        try
        {
            action();
        }
        finally
        {
            timer.Stop();
        }
        return seen;
    }

    private static IEnumerable<string> Texts(Control control)
    {
        return control.Controls.Cast<Control>().SelectMany(c => new[] { c.Text }.Concat(Texts(c)));
    }
}
