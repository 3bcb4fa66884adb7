/*
 * Holds user options and stores them as settings.xml in the application's base directory through
 * XmlSerializer. The constructor sets defaults. Load copies every property from the file when the
 * file exists and falls back to the same defaults for null nullable values. Save writes the whole
 * object back. On Windows version 5.1, both the constructor and Load force DNS on and DNS
 * encryption off.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace RenteMex
{
    [Serializable]
    public class Settings
    {
        public bool Autorun { get; set; }
        public bool Autoconnect { get; set; }
        public bool Hide { get; set; }
        public bool UDP { get; set; }
        public string Code { get; set; }
        public string ServerIp { get; set; }
        public int UpVersion { get; set; }
        public string Email { get; set; }
        public DateTime EndDate { get; set; }
        public string LastCountry { get; set; }
        public string DNS { get; set; }
        public bool? DNSEnabled { get; set; }
        public bool? EncryptDnsQueries { get; set; }
        public bool Free { get; set; }
        public bool? HideUseVpn { get; set; }
        public bool? BlockIpv6Leak { get; set; }
        /// <summary>
        /// Needs an existing instance and copies each property across one by one; a missing file
        /// leaves the current values untouched.
        /// </summary>
        public void Load()
        {
            var serializer = new XmlSerializer(typeof(Settings));
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "settings.xml"))
                return;
            // A malformed file makes Deserialize throw InvalidOperationException, which escapes
            // Load.
            using (var stream = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Open))
            {
                var set = (Settings) serializer.Deserialize(stream);
                Autoconnect = set.Autoconnect;
                Autorun = set.Autorun;
                Hide = set.Hide;
                UDP = set.UDP;
                Code = set.Code;
                Email = set.Email;
                EndDate = set.EndDate;
                LastCountry = set.LastCountry;
                Free = set.Free;
                ServerIp = set.ServerIp;
                DNS = set.DNS ?? "8.8.8.8";
                DNSEnabled = set.DNSEnabled ?? false;
                UpVersion = set.UpVersion;
                EncryptDnsQueries = set.EncryptDnsQueries ?? true;
                // Version 5.1 overrides the DNS choices read from the file; the BlockIpv6Leak set
                // here is replaced a few lines below.
                if (Environment.OSVersion.Version.Major == 5)//XP
                {
                    if (Environment.OSVersion.Version.Minor == 1)//XP
                    {
                        DNSEnabled = true;
                        EncryptDnsQueries = false;
                        BlockIpv6Leak = false;
                    }
                }
                HideUseVpn = set.HideUseVpn ?? true;

                BlockIpv6Leak = set.BlockIpv6Leak ?? false;

            }
        }

        public void Save()
        {
            var serializer = new XmlSerializer(typeof(Settings));
            // FileMode.Create replaces any existing file; every public read-write property is
            // written, nullable ones included.
            using (var stream = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Create))
            {
                serializer.Serialize(stream, this);
            }
        }

        /// <summary>
        /// XmlSerializer runs this constructor before reading elements, so any element missing from
        /// settings.xml keeps these defaults.
        /// </summary>
        public Settings()
        {
            Hide = true;
            DNS = "8.8.8.8";
            DNSEnabled = false;
            EncryptDnsQueries = true;
            if (Environment.OSVersion.Version.Major == 5)//XP
            {
                if (Environment.OSVersion.Version.Minor == 1)//XP
                {
                    DNSEnabled = true;
                    EncryptDnsQueries = false;
                    BlockIpv6Leak = false;
                }
            }
            HideUseVpn = true;
            // Assigned after the 5.1 branch, so BlockIpv6Leak ends up false on every OS.
            BlockIpv6Leak = false;
        }
    }
}
