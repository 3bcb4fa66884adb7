/*
 * Runs each user-facing task end to end through a real MainForm: start-up requests, activation,
 * the country tree, connect and disconnect, saving settings, refreshing configs, the promo, server
 * fallback, the licence countdown and the menus. Tests that depend on timers or background work
 * poll with WaitFor instead of asserting at once. Several tests check effects outside the form:
 * the registry Run key, running processes and a log of commands the form launched.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using RenteMex;
using Xunit;
using static Harness;

// One test for each task of RenteMex, each through a real MainForm.
public class RenteMexTests
{
    [Fact]
    public void StartAsksTheApiServerForPromoAndCountries()
    {
        Prepare(s => s.Code = "");
        using (MainForm form = Track(new MainForm()))
        {
            // Showing the form starts initialisation; the empty result proves start-up raised no
            // dialog, and the wait lasts until init is true and timerLicense is running.
            Assert.Empty(Dialogs(() =>
            {
                form.Show();
                Assert.True(WaitFor(() => Field<bool>(form, "init") && Field<Timer>(form, "timerLicense").Enabled));
            }, owner: form));
            // The promo header and the three country names come from the API server's answers
            // during start-up.
            Assert.Equal("Скидка 20%", Field<Promo>(form, "_promo").Header);
            Assert.Equal(new[] { "Germany", "USA, Miami", "USA, New York" }, Field<List<string>>(form, "_allCountries"));
            Assert.Equal(State.NotActivated, Field<State>(form, "_state"));
            // A server that answers after one that failed leaves no error for DoInit.
            SetField(form, "serverList", new List<string> { "127.0.0.9", "127.0.0.1" });
            // Resetting the index to 0 makes GetAllCountries try the failing server first, so an
            // empty _errorMessage proves the later success clears the earlier failure.
            SetField(form, "_currentServerIndex", 0);
            Call(form, "GetAllCountries");
            Assert.Equal("", Field<string>(form, "_errorMessage"));
        }
    }

    [Fact]
    public void ActivationOfARefusedCodeShowsLicenceNotFound()
    {
        Prepare(s => s.Code = "", configs: false);
        using (var form = Form())
        {
            // The form is never shown here, so init is set to true by hand, the value start-up
            // reaches in the first test.
            SetField(form, "init", true);
            Field<TextBox>(form, "textBoxActivationCode").Text = "ABCD1234";
            List<string> dialogs = Dialogs(() =>
            {
                Click(form, "buttonActivationCode_Click");
                // Activation finishes after the click returns; the button is enabled again only
                // when it ends, so waiting on it keeps the result dialog inside Dialogs.
                WaitFor(() => Field<Button>(form, "buttonActivationCode").Enabled);
            });
            Assert.Contains(Resource("MainForm_IsLicenseActive_Код_лицензии_не_найден__возможно_лицензия_закончилась_"), dialogs.Single());
            // The refused code is not stored in _settings.
            Assert.Equal("", Field<Settings>(form, "_settings").Code);
        }
    }

    [Fact]
    public void CountryListComesFromTheConfigFiles()
    {
        Prepare();
        using (var form = Form())
        {
            TreeView tree = Field<TreeView>(form, "treeViewCountries");
            Assert.Equal(new[] { "Autoselect", "Germany", "USA" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
            Assert.Equal(new[] { "Miami", "New York" }, tree.Nodes["USA"].Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
            // USA holds Miami and New York as children, so its node is a parent; Germany also
            // appears as an item in the tray menu.
            Assert.True(((CountryTreeNode)tree.Nodes["USA"]).IsParent);
            Assert.Contains(Field<ContextMenuStrip>(form, "contextMenuStripNicon").Items.Cast<ToolStripItem>(), i => i.Text == "Germany");
        }
    }

    [Fact]
    public void ConnectsThroughOpenVpnAndDisconnects()
    {
        Prepare(s => s.Hide = false);
        using (var form = Form())
        {
            TreeView tree = Field<TreeView>(form, "treeViewCountries");
            tree.SelectedNode = tree.Nodes["Germany"];
            Click(form, "buttonConnect_Click");
            Assert.True(WaitFor(() => Field<State>(form, "_state") == State.Connected));
            Assert.Equal("127.0.1.1", Field<string>(form, "_ip"));
            Assert.Contains("Germany", Field<NotifyIcon>(form, "_nicon").BalloonTipText);
            Assert.True(WaitFor(() => Field<Label>(form, "_statusLabel").Text.Contains("Подключено к Germany")));
            // A second click on the same button disconnects; _state changes at once, while the
            // Openvpn process and _vpnWorking take time to stop.
            Click(form, "buttonConnect_Click");
            Assert.Equal(State.Disconnected, Field<State>(form, "_state"));
            Assert.True(WaitFor(() => !Process.GetProcessesByName("Openvpn").Any() && !Field<bool>(form, "_vpnWorking")));
        }
    }

    [Fact]
    public void SettingsAreSavedWithAutorunAndIpv6Setting()
    {
        Prepare();
        // The log records commands launched by the form; deleting it first means whatever it holds
        // afterwards comes from this save alone.
        string log = Dir + "../../../../stubs/stand-ins.log";
        File.Delete(log);
        using (var form = Form())
        {
            Field<CheckBox>(form, "checkBoxAutorun").Checked = true;
            Field<CheckBox>(form, "checkBoxBlockIpv6Leak").Checked = true;
            Field<RadioButton>(form, "radioButtonUdp").Checked = true;
            List<string> dialogs = Dialogs(() => Click(form, "buttonOk_Click"));
            // Changing the IPv6 leak option raises only the reboot notice.
            Assert.Contains(Resource("MainForm_ReadSettings_Для_применение_настроек_включения_отключения_IPv6_необходимо_перезагрузить_компьютер"), dialogs.Single());
            var saved = new Settings();
            saved.Load();
            Assert.True(saved.Autorun && saved.UDP && saved.BlockIpv6Leak == true);
            // Autorun writes the executable path into the machine-wide Run key.
            Assert.Equal(Application.ExecutablePath, Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").GetValue("VPN Monster"));
            // The IPv6 setting is applied by a cmd.exe reg add call that sets DisabledComponents,
            // written to the log shortly after the save.
            Assert.True(WaitFor(() => File.Exists(log)));
            Assert.Contains("cmd.exe /c reg add ", File.ReadAllText(log));
            Assert.Contains("/v DisabledComponents /t REG_DWORD /d 0x000000FF /f", File.ReadAllText(log));
        }
    }

    [Fact]
    public void RefreshDownloadsAndUnpacksTheConfigs()
    {
        Prepare(configs: false);
        using (var form = Form())
        {
            // Refresh downloads countries.zip, unpacks it into Countries and deletes the archive;
            // timerActivate is disabled once this is done.
            Click(form, "buttonRefresh_Click");
            Assert.True(WaitFor(() => !Field<Timer>(form, "timerActivate").Enabled));
            // Five config files for the prepared code are expected, and UpVersion becomes 2 from
            // the server's answer.
            Assert.Equal(5, Directory.GetFiles(Countries, "VPN_" + Code + "_*.ovpn").Length);
            Assert.False(File.Exists(Dir + "countries.zip"));
            Assert.Equal(2, Field<Settings>(form, "_settings").UpVersion);
            Assert.Contains(Field<TreeView>(form, "treeViewCountries").Nodes.Cast<TreeNode>(), n => n.Text == "USA");
        }
    }

    [Fact]
    public void PromoShowsInThePromoBox()
    {
        Prepare(s => s.Code = "");
        using (MainForm form = Track(new MainForm()))
        {
            form.Show();
            Assert.True(WaitFor(() => Field<Timer>(form, "timerLicense").Enabled));
            PromoBox box = Field<PromoBox>(form, "promoBox1");
            Assert.Equal(50, box.Height);
            Assert.Contains(box.Controls.Cast<Control>(), c => c.Text == "Скидка 20%");
            // The form height is kept so the test can check it is unchanged after the promo is
            // hidden and shown again.
            int height = form.Height;
            WaitFor(() => false, 500); // the window settles before the user's click
            Call(form, "SetPage", 2);
            // WaitFor returning false means the box stayed at height 0 for the whole 500 ms on
            // page 2.
            Assert.False(WaitFor(() => box.Height != 0, 500));
            Call(form, "SetPage", 0);
            // Back on page 0 the promo is 50 pixels tall again and the window has its earlier
            // height.
            Assert.Equal(new[] { 50, height }, new[] { box.Height, form.Height });
        }
    }

    [Fact]
    public void ServerFallbackTakesTheServerFromTor()
    {
        Prepare(s => s.ServerIp = "");
        using (var form = Form())
        {
            Assert.True((bool)Call(form, "AddServer"));
            Assert.Equal("127.0.0.1", Field<List<string>>(form, "serverList")[0]);
            var saved = new Settings();
            saved.Load();
            Assert.Equal("127.0.0.1", saved.ServerIp);
            Assert.True(WaitFor(() => !Process.GetProcessesByName("tor").Any(p => !p.HasExited), 5000));
        }
    }

    [Fact]
    public void LicenceTimeShowsDaysAndHoursLeft()
    {
        Prepare();
        using (var form = Form())
        {
            // The tick handler runs once; with the prepared end date the label shows 10 days 4
            // hours left, and a licensed idle form stays Disconnected.
            Click(form, "timerLicense_Tick");
            Assert.Equal("Осталось 10 дней 4 часов", Field<Label>(form, "labelActive").Text);
            Assert.Equal(State.Disconnected, Field<State>(form, "_state"));
        }
    }

    [Fact]
    public void MenusTrayAndAboutDialog()
    {
        Prepare();
        using (var form = Form())
        {
            form.Show();
            TabControl tabs = Field<TabControl>(form, "tabControl1");
            // The Options and activation menu items switch tabs, and About raises one dialog
            // containing RenteMex|.
            Click(form, "toolStripMenuItemOptions_Click");
            Assert.Equal("tabPageOptions", tabs.SelectedTab.Name);
            Click(form, "активацияToolStripMenuItem_Click");
            Assert.Equal("tabPageActivation", tabs.SelectedTab.Name);
            List<string> about = Dialogs(() => Click(form, "toolStripMenuItemAbout_Click"), owner: form);
            Assert.Contains("RenteMex|", about.Single());
            form.Hide();
            // Double-clicking the tray icon makes the hidden window visible again, on the main
            // tab.
            Call(form, "NiconOnDoubleClick", null, EventArgs.Empty);
            Assert.True(form.Visible);
            Assert.Equal("tabPageMain", tabs.SelectedTab.Name);
            // The exit menu item disposes the form.
            Click(form, "выходToolStripMenuItem_Click");
            Assert.True(form.IsDisposed);
        }
    }
}
