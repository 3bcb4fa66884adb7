/*
 * Drives a MainForm through its private handlers and fields, looked up by name, to check the rules
 * beneath each task: activation input and server fallback, UDP and plain-DNS config choice,
 * free-user country limits, DNS validation, the settings round-trip, promo visibility and licence
 * expiry. Each test calls Prepare first, sometimes with a lambda that adjusts the settings it is
 * handed. It then opens a form inside a using block so the form is disposed at the end. Dialogs
 * wraps an action and yields dialog texts, so user-facing errors can be asserted without anyone
 * clicking.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RenteMex;
using Xunit;
using static Harness;

// The rules, branches and error paths that those tasks rest on.
public class RenteMexRuleTests
{
    [Fact]
    public void ActivationWithAnEmptyFieldAsksForTheCode()
    {
        // The code is blank and configs is false, so the form starts unactivated; the field then
        // holds only spaces, so the single dialog checks that whitespace counts as no code at all.
        Prepare(s => s.Code = "", configs: false);
        using (var form = Form())
        {
            Field<TextBox>(form, "textBoxActivationCode").Text = "  ";
            Assert.Contains(Resource("MainForm_buttonActivationCode_Click_Введите_код_активации"), Dialogs(() => Click(form, "buttonActivationCode_Click")).Single());
        }
    }

    [Fact]
    public void ActivationWithoutAnswerFromAnyServerFallsBackToTorThenIsRefused()
    {
        Prepare(s => s.Code = "", configs: false);
        using (var form = Form())
        {
            // One server refuses the connection, the other's certificate is not for its name.
            SetField(form, "serverList", new List<string> { "127.0.0.9", "localhost" });
            Field<TextBox>(form, "textBoxActivationCode").Text = "ABCD1234";
            Assert.False((bool)Call(form, "IsLicenseActive", false));
            Assert.Equal("127.0.0.1", Field<List<string>>(form, "serverList")[0]);
            Assert.Equal(Resource("MainForm_IsLicenseActive_Код_лицензии_не_найден__возможно_лицензия_закончилась_"), Field<string>(form, "_activationErrorMessage"));
        }
    }

    [Fact]
    public void CountryListShowsTheUdpConfigsWhenUdpIsSet()
    {
        // With UDP set, the Germany node points at its _udp config and USA lists only New York,
        // while the default file set checked in CountryListComesFromTheConfigFiles also has Miami.
        Prepare(s => s.UDP = true);
        using (var form = Form())
        {
            TreeView tree = Field<TreeView>(form, "treeViewCountries");
            // Sorting the node texts keeps the check independent of the order in which nodes are
            // inserted.
            Assert.Equal(new[] { "Autoselect", "Germany", "USA" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
            Assert.Equal(new[] { "New York" }, tree.Nodes["USA"].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.EndsWith("Germany_udp.ovpn", ((CountryTreeNode)tree.Nodes["Germany"]).Path);
        }
    }

    [Fact]
    public void ConfigsAreRewrittenForPlainDnsAndVisibleVpnUse()
    {
        // With DNS encryption off and VPN use not hidden, the Germany config keeps its
        // block-outside-dns and mssfix lines, each commented out with a leading #.
        Prepare(s => { s.EncryptDnsQueries = false; s.HideUseVpn = false; });
        using (Form())
        {
            string[] lines = File.ReadAllLines(Path.Combine(Countries, "VPN_" + Code + "_Germany.ovpn"));
            Assert.Contains("#ignore-unknown-option block-outside-dns", lines);
            Assert.Contains("#block-outside-dns", lines);
            Assert.Contains("#mssfix 0", lines);
        }
        // Under the default settings the same config holds the uncommented mssfix 0 line.
        Prepare();
        using (Form())
            Assert.Contains("mssfix 0", File.ReadAllLines(Path.Combine(Countries, "VPN_" + Code + "_Germany.ovpn")));
    }

    [Fact]
    public void FreeUserSeesPaidCountriesGreyedAndChoosingOneOpensBuyForm()
    {
        Prepare(s => s.Free = true);
        using (var form = Form())
        {
            // Replacing _allCountries and rerunning UpdateCountries rebuilds the tree from this
            // two-name list; for a free user France is greyed and Germany is not.
            SetField(form, "_allCountries", new List<string> { "Germany", "France" });
            Call(form, "UpdateCountries");
            TreeView tree = Field<TreeView>(form, "treeViewCountries");
            var france = (CountryTreeNode)tree.Nodes["France"];
            Assert.True(france.Disabled);
            Assert.False(((CountryTreeNode)tree.Nodes["Germany"]).Disabled);
            tree.SelectedNode = france;
            // Double-clicking a disabled node raises only the buy-code dialog, and _state stays
            // Disconnected, so no connection is started.
            Assert.Contains("КУПИТЬ КОД АКТИВАЦИИ", Dialogs(() => Click(form, "treeViewCountries_DoubleClick")).Single());
            Assert.Equal(State.Disconnected, Field<State>(form, "_state"));
        }
    }

    [Fact]
    public void ConnectWithoutACountryAsksToChooseOne()
    {
        Prepare();
        using (var form = Form())
            Assert.Contains(Resource("MainForm_buttonConnect_Click_Выберите_страну_для_подключения"), Dialogs(() => Click(form, "buttonConnect_Click")).Single());
    }

    [Fact]
    public void ABadDnsAddressIsRefusedAndNothingIsSaved()
    {
        Prepare();
        // The snapshot proves an invalid address (300 is outside an octet's 0 to 255 range) stops
        // the save, even though the autoconnect box was changed too.
        string before = File.ReadAllText(Dir + "settings.xml");
        using (var form = Form())
        {
            Field<RadioButton>(form, "radioButtonDNSEnabled").Checked = true;
            Field<TextBox>(form, "cueTextBoxDns").Text = "8.8.8.300";
            Field<CheckBox>(form, "checkBoxAutoconnect").Checked = true;
            Assert.Contains(Resource("MainForm_ReadSettings_Введите_корректный_IP_адрес"), Dialogs(() => Click(form, "buttonOk_Click")).Single());
            Assert.Equal(before, File.ReadAllText(Dir + "settings.xml"));
        }
    }

    [Fact]
    public void SettingsAreWrittenAndReadBack()
    {
        Prepare(s => { s.DNS = "1.1.1.1"; s.DNSEnabled = true; s.LastCountry = "USA, Miami"; s.UpVersion = 7; });
        var loaded = new Settings();
        loaded.Load();
        Assert.Equal(new object[] { Code, "1.1.1.1", true, "USA, Miami", 7, "127.0.0.1" },
            new object[] { loaded.Code, loaded.DNS, loaded.DNSEnabled, loaded.LastCountry, loaded.UpVersion, loaded.ServerIp });
    }

    /// <summary>
    /// Only the last row shows the promo: start, free and pay on, day 30, paid user. Each other row
    /// switches off one of these. Row two shows a free user still sees nothing when Free is false,
    /// and row four shows day 5 hides it.
    /// </summary>
    [Theory]
    [InlineData(false, true, true, 30, false, false)]
    [InlineData(true, false, true, 30, true, false)]
    [InlineData(true, true, false, 30, false, false)]
    [InlineData(true, true, true, 5, false, false)]
    [InlineData(true, true, true, 30, false, true)]
    public void PromoFollowsItsStartFreePayAndDayRules(bool start, bool free, bool pay, int day, bool freeUser, bool shown)
    {
        Prepare(s => s.Free = freeUser);
        using (var form = Form())
        {
            Call(form, "HasTime");
            SetField(form, "_promo", new Promo { Start = start, Free = free, Pay = pay, Day = day, Header = "H", Text = "T" });
            Call(form, "ShowPromo", true);
            // The PromoBox height is the visibility signal: 50 pixels when shown, 0 when hidden.
            Assert.Equal(shown ? 50 : 0, Field<PromoBox>(form, "promoBox1").Height);
        }
    }

    [Fact]
    public void AnExpiredLicenceClearsTheConfigs()
    {
        // An end date one day in the past makes HasTime false. The form then deletes the Countries
        // directory, switches to NotActivated, shows the not-activated label and saves an empty
        // code.
        Prepare(s => s.EndDate = DateTime.UtcNow.AddDays(-1));
        using (var form = Form())
        {
            Assert.False((bool)Call(form, "HasTime"));
            Assert.False(Directory.Exists(Countries));
            Assert.Equal(State.NotActivated, Field<State>(form, "_state"));
            Assert.Equal(Resource("MainForm_HasTime_Программа_не_активирована_"), Field<Label>(form, "labelActive").Text);
            var saved = new Settings();
            saved.Load();
            Assert.Equal("", saved.Code);
        }
    }
}
