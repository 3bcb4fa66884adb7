/*
 * Runs a tray-resident OpenVPN client window. It turns .ovpn files in a Countries folder into a
 * tree of servers and a matching tray menu, starts openvpn.exe for the chosen server on a worker
 * thread and follows its console output. It also manages a license code through an HTTP API whose
 * query values are first passed through OpenSslAes.Encrypt. Worker threads (DoInit, RunVpn,
 * runActivation, DownloadZip) set shared static flags and message strings, and UI-thread timers
 * poll them and update the controls. Startup goes MainForm_Load, then DoInit on a thread, then
 * Timer_Tick once init is set. API calls rotate through serverList, and when all of them fail a
 * new address comes from Tor or from the user.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Net.Sockets;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json;
using RenteMex.Properties;
using Ionic.Zip;
using SocksWebProxy = com.LandonKey.SocksWebProxy.SocksWebProxy;
using Timer = System.Windows.Forms.Timer;


namespace RenteMex
{
    /// <summary>
    /// Holds all application state in one form; the static fields are read and written both by the
    /// UI thread and by the worker threads it starts, with timers acting as the hand-off points.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Nodes built from local config files by FillCountries; entries 0 and 1 are always the TCP
        /// and UDP Autoselect placeholders, so a count above two means at least one real config
        /// exists.
        /// </summary>
        private static List<CountryTreeNode> _countries = new List<CountryTreeNode>();
        /// <summary>
        /// Server names reported by the API; ShowCountries uses them only for free licenses, adding
        /// the names not found locally as gray Disabled nodes, with "Country, Server" names nested
        /// under a country parent.
        /// </summary>
        private static List<string> _allCountries = new List<string>();
        /// <summary>
        /// Image list shared by the tree and the tray menu; FillCountries recreates it with the
        /// Unknown image at index 0 and the Autoselect image at index 1, and later additions take
        /// their index from the count before each Add.
        /// </summary>
        private static ImageList _il = new ImageList();
        /// <summary>
        /// Current connection state; ChangeState is the only writer, and RunVpn keeps reading
        /// OpenVPN output until this becomes Disconnected.
        /// </summary>
        private State _state;
        private Settings _settings = new Settings();
        private readonly string _openVpnPath;
        private readonly string _torPath;
        /// <summary>
        /// Node to connect to; set by clicks, AutoConnect or RandomSelect on the UI thread and read
        /// by RunVpn on its own thread for the config Path.
        /// </summary>
        private static CountryTreeNode _selected;
        /// <summary>
        /// Error text shared across threads: network helpers, RunVpn and DownloadZip write it, and
        /// the UI timers treat an empty string as success and anything else as failure.
        /// </summary>
        private static string _errorMessage = "";
        /// <summary>
        /// Error text from the activation check, written by IsLicenseActive and runActivation and
        /// read by ActivationTimer_Tick and DoInit.
        /// </summary>
        private static string _activationErrorMessage = "";
        private Promo _promo;
        /// <summary>
        /// Set by ChangeState(Disconnected) so the RunVpn read loop breaks; each new RunVpn clears
        /// it before starting OpenVPN.
        /// </summary>
        private static bool _kill;
        /// <summary>
        /// Set by RunVpn when a start attempt has ended, by success or error; timerRun_Tick
        /// consumes it and checks _errorMessage to decide which.
        /// </summary>
        private static bool _running;
        /// <summary>
        /// Set by RunVpn when OpenVPN reports a restart, so timerRun_Tick switches the UI back to
        /// Connecting.
        /// </summary>
        private static bool _connecting;
        /// <summary>
        /// Recorded before a license refresh disconnects; DownloadZip then waits three seconds
        /// before touching files so the OpenVPN process can finish.
        /// </summary>
        private static bool _wasConnected;
        /// <summary>
        /// True while DownloadZip runs; timerActivate_Tick does nothing until the download thread
        /// clears it in its finally block.
        /// </summary>
        private static bool _waiting;
        /// <summary>
        /// Raised when a VPN run ends or fails; timerRun_Tick uses it to clear _errorMessage and
        /// reset the flag.
        /// </summary>
        private static bool _stop;
        /// <summary>
        /// Connection start time used by timerShow_Tick for the elapsed-time label.
        /// </summary>
        private static DateTime _dateStart;
        /// <summary>
        /// Counts timerLicense ticks so the promo is refreshed only on every fourth tick.
        /// </summary>
        private int _hour;
        /// <summary>
        /// When false, closing the window only hides it; CloseForm sets it so the form really
        /// closes.
        /// </summary>
        private bool _exit;
        /// <summary>
        /// True while a RunVpn thread owns an OpenVPN process; a new RunVpn spins until it is
        /// false, so two runs never handle processes at the same time.
        /// </summary>
        private static bool _vpnWorking;

       

        #region URLS

        /// <summary>
        /// Rebuilt on every read from the current server, so a ChangeServer call affects the next
        /// URL that is built; the encrypted key is always appended right after it as the first
        /// parameter.
        /// </summary>
        private string apiUrl
        {
            get { return "https://" + ServerUrl + ":443/api2.php?key="; }
        }

        /// <summary>
        /// Sent, encrypted, as the key parameter of every API request.
        /// </summary>
        private readonly string _ukey = "YOUR_API_KEY";

        #endregion

        #region ChangeServer
        /// <summary>
        /// API hosts tried in turn; LoadSettingsToControls and AddServer insert a saved or newly
        /// found address at index 0 so it is tried early.
        /// </summary>
        private List<string> serverList = new List<string>
                                            {
                                                "203.0.113.10",
                                                "203.0.113.11"
                                            };
        /// <summary>
        /// Index into serverList used by ServerUrl; only ChangeServer and AddServer move it.
        /// </summary>
        private int _currentServerIndex = 0;

        /// <summary>
        /// Advances round-robin and wraps: with two servers the index goes 0, 1, 0. Testing for
        /// greater-or-equal rather than equality also sends it back to 0 if the list has shrunk
        /// below the current index.
        /// </summary>
        private void ChangeServer()
        {
            if (_currentServerIndex >= serverList.Count - 1)
            {
                _currentServerIndex = 0;
            }
            else
            {
                _currentServerIndex++;
            }
        }

        /// <summary>
        /// Host for the next request; it throws if the index is outside the list, which
        /// ChangeServer's wrap rule avoids.
        /// </summary>
        private string ServerUrl
        {
            get
            {
                return serverList[_currentServerIndex];
            }
        }

        #endregion

        private NotifyIcon _nicon = new NotifyIcon();
        private Label _statusLabel = new Label(); 

        /// <summary>
        /// Starts with the promo box collapsed and its height taken off the form, builds the hidden
        /// green status label docked at the bottom, and resolves the OpenVPN and Tor executables
        /// relative to the application directory.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            Height -= promoBox1.Height;
            promoBox1.Height = 0;
            _statusLabel.Parent = this;
            _statusLabel.Visible = false;
            _statusLabel.Dock = DockStyle.Bottom;
            _statusLabel.BackColor = Color.Green;
            _statusLabel.ForeColor = Color.White;
            _statusLabel.Font = new Font(_statusLabel.Font.FontFamily, _statusLabel.Font.Size, FontStyle.Bold);
            _statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            _openVpnPath = AppDomain.CurrentDomain.BaseDirectory + "OpenVPN\\openvpn.exe";
            _torPath = AppDomain.CurrentDomain.BaseDirectory + "Tor\\tor.exe";
        }

        /// <summary>
        /// Parses the API body as JSON into a Promo; a JSON "null" body yields null, which GetPromo
        /// treats as no promo.
        /// </summary>
        private Promo LinkToPromo(string link)
        {
            return JsonConvert.DeserializeObject<Promo>(link);
        }

        /// <summary>
        /// Makes one attempt per configured server with the 3-second timeout client. The first
        /// non-null Promo is returned. An exception records its message, logs it and switches
        /// server. A null result tries again without switching. After the last attempt null is
        /// returned and _errorMessage holds the last failure, which DoInit checks to stop
        /// initialization.
        /// </summary>
        private Promo GetPromo()
        {
            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Получение промо");
            using (WebClientWithTimeout3 client = new WebClientWithTimeout3())
            {
                for (int i = 0; i < serverList.Count; i++)
                {
                    try
                    {
                        // Cleared on each attempt so only the most recent failure survives the
                        // loop.
                        _errorMessage = "";
                        string promoUrl = apiUrl + OpenSslAes.Encrypt(_ukey) + "&method=" + OpenSslAes.Encrypt("get") + "&type=" + OpenSslAes.Encrypt("promo") + "&version=" + OpenSslAes.Encrypt("1.50.8");
                        Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Promo url:" + promoUrl);
                        using (Stream stream = client.OpenRead(promoUrl))
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            string responce = reader.ReadToEnd();
                            stream.Close();
                            // The body is unescaped with Regex.Unescape first and then
                            // HTML-decoded, and only then parsed as JSON.
                            responce = HttpUtility.HtmlDecode(Regex.Unescape(responce));
                            reader.Close();
                            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Response promo:" + responce);
                            Promo promo = LinkToPromo(responce);
                            Console.WriteLine(promo);
                            if (promo != null)
                            {
                                return promo;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _errorMessage = ex.Message;
                        Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ex);
                        ChangeServer();
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Makes one attempt per server, numbering attempts from 1 because the counter is increased
        /// before logging. The list is recreated each time, so a failed attempt leaves it empty. A
        /// non-empty JSON array returns at once. An empty array retries without changing server. An
        /// exception switches server and leaves its message in _errorMessage for DoInit.
        /// </summary>
        private void GetAllCountries()
        {
            WebClientWithTimeout client = new WebClientWithTimeout();
            for (int i = 0; i < serverList.Count;)
            {
                i++;
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Получение списка всех стран, попытка №" + i);
                _allCountries = new List<string>();
                try
                {
                    _errorMessage = "";
                    string allServers = apiUrl + OpenSslAes.Encrypt(_ukey) + "&method=" + OpenSslAes.Encrypt("get") + "&type=" + OpenSslAes.Encrypt("servers");
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "URL:" + allServers);
                    using (Stream stream = client.OpenRead(allServers))
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        string responce = reader.ReadToEnd();
                        Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Response:" + responce);
                        List<string> serversList = JsonConvert.DeserializeObject<List<string>>(responce);
                        _allCountries.AddRange(serversList);
                        stream.Close();
                        reader.Close();
                    }
                    // Only a non-empty list ends the loop; an empty array counts as a failed
                    // attempt.
                    if (_allCountries.Count != 0)
                        return;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ex);
                    _errorMessage = ex.Message;
                    ChangeServer();
                }
            }
        }

        /// <summary>
        /// Decides visibility and then resizes the form. The while loop runs at most once and only
        /// serves as a breakable block for the checks. A promo shows only if it exists, has Start
        /// set, and targets the user's license type. For paid users it also stays hidden while more
        /// days remain than promo.Day: with Day 7, ten days left hides it and five days left shows
        /// it.
        /// </summary>
        private void ShowPromo(bool show)
        {
            if (_promo == null)
            {
                Console.WriteLine("Не показываем промо");
                show = false;
            }
            while (show)
            {
                if (!_promo.Start)
                {
                    Console.WriteLine("Нет start");
                    show = false;
                    break;
                }

                if (_settings.Free)
                {
                    if (!_promo.Free)
                    {
                        Console.WriteLine("Не показываем бесплатным");
                        show = false;
                        break;
                    }
                }
                else
                {
                    if (!_promo.Pay)
                    {
                        Console.WriteLine("Не показываем платным");
                        show = false;
                        break;
                    }
                    if (_promo.Day < _daysToEnd)
                    {
                        Console.WriteLine("Не показываем промо, т.к. дней больше");
                        show = false;
                    }
                }
                break;
            }

            // Collapsing takes the box height off both the form and its minimum size. Expanding
            // sets 50 pixels and grows only the minimum size. The one-pixel height checks keep
            // either step from being applied twice.
            if (promoBox1.Height > 1 && !show)
            {
                int height = promoBox1.Height;
                promoBox1.Height = 0;
                MinimumSize = new Size(MinimumSize.Width, MinimumSize.Height - height);
                Height -= height;
            }
            if (!show) return;
            promoBox1.SetPromo(_promo);
            if (promoBox1.Height > 1) return;
            promoBox1.Height = 50;
            MinimumSize = new Size(MinimumSize.Width, MinimumSize.Height + promoBox1.Height);
        }

        /// <summary>
        /// Called from MainForm_Load and acts only when autoconnect is on, a code is stored and a
        /// real config exists beyond the two Autoselect entries. The last used name is matched by
        /// Text against every node, of either protocol. If nothing matches, a random node of the
        /// current protocol is chosen before Connect.
        /// </summary>
        private void AutoConnect()
        {
            if (_settings.Autoconnect)
            {
                if (!string.IsNullOrEmpty(_settings.Code))
                {
                    if (_countries.Count > 2)
                    {
                        _selected = null;
                        if (!string.IsNullOrEmpty(_settings.LastCountry))
                        {
                            _selected = _countries.FirstOrDefault(q => q.Text == _settings.LastCountry);
                        }
                        if (_selected == null)
                        {
                            RandomSelect();
                        }
                        Connect();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the tray icon in the offline state and wires the tray menu and double-click
        /// restore; the balloon text is filled in later by timerRun_Tick.
        /// </summary>
        private void SetNIcon()
        {
            _nicon.Visible = true;
            _nicon.BalloonTipTitle = Resources.MainForm_SetNIcon_RenteMex;
            _nicon.BalloonTipText = "";
            _nicon.Icon = new Icon(Resources.Offline, SystemInformation.IconSize);

            _nicon.ContextMenuStrip = contextMenuStripNicon;
            _nicon.DoubleClick += NiconOnDoubleClick;
        }

        /// <summary>
        /// Restores the window from the tray onto the main page.
        /// </summary>
        private void NiconOnDoubleClick(object sender, EventArgs eventArgs)
        {
            Show();
            SetPage(0);
            WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Rebuilds the tree and tray menu from _countries for the selected protocol. A name with a
        /// comma, such as "United States, New York", becomes child "New York" under parent "United
        /// States", which is found by key or created on first use, with a matching submenu. Names
        /// without a comma are added directly. Menu items go in at index 0, above the designer
        /// items, and their Tag holds the node that ContextCountryClick uses.
        /// </summary>
        private void ShowCountries()
        {
            if (_countries.Count == 0)
                return;
            treeViewCountries.ImageList = _il;
            treeViewCountries.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            treeViewCountries.Nodes.Clear();
            treeViewCountries.BeginUpdate();
            
            CountryTreeNode doubleParent = null;
            ToolStripMenuItem doubleParentMenuItem = null;
            
            // Filtering on UDP also drops the Autoselect placeholder of the other protocol, since
            // it carries a UDP value like any real node.
            foreach (CountryTreeNode node in _countries.Where(q => q.UDP == _settings.UDP))
            {
                if (node.Text.Contains(','))
                {
                    string country = node.Text.Split(',')[0].Trim();
                    string server = node.Text.Split(',')[1].Trim();

                    CountryTreeNode parent = null;
                    ToolStripMenuItem parentMenuItem = null;
                    // Parents are looked up by Name, so every server of one country merges under a
                    // single parent that takes the flag image of its first server.
                    if (treeViewCountries.Nodes.ContainsKey(country))
                    {
                        parent = (CountryTreeNode)treeViewCountries.Nodes[country];
                    }
                    if (parent == null)
                    {
                        parent = new CountryTreeNode()
                        {
                            IsParent = true,
                            Name = country,
                            ImageIndex = node.ImageIndex,
                            SelectedImageIndex = node.ImageIndex,
                            Text = country,
                            UDP = node.UDP
                        };
                        treeViewCountries.Nodes.Add(parent);
                    }
                    if (contextMenuStripNicon.Items.ContainsKey(country))
                    {
                        parentMenuItem = contextMenuStripNicon.Items[country] as ToolStripMenuItem;
                    }
                    if (parentMenuItem == null)
                    {
                        parentMenuItem = new ToolStripMenuItem()
                                            {
                                                Name = country,
                                                Text = country,
                                                ImageIndex = node.ImageIndex,
                                                ImageScaling = ToolStripItemImageScaling.None,
                                                Tag = parent
                                            };
                        parentMenuItem.Click += ContextCountryClick;
                        contextMenuStripNicon.Items.Insert(0, parentMenuItem);
                    }
                    // The Doublevpn group is remembered so that it can be moved to the end once
                    // every node is placed.
                    if (parent.Name == "Doublevpn")
                    {
                        doubleParent = parent;
                    }
                    if (parentMenuItem.Name == "Doublevpn")
                    {
                        doubleParentMenuItem = parentMenuItem;
                    }
                    // Children copy Path from the source node, which is what RunVpn later passes
                    // to OpenVPN; parents carry no Path.
                    CountryTreeNode childNode = new CountryTreeNode()
                                                    {
                                                        Name = server,
                                                        Text = server,
                                                        UDP = node.UDP,
                                                        Path = node.Path,
                                                        SelectedImageIndex = node.ImageIndex,
                                                        ImageIndex = node.ImageIndex
                                                    };
                    ToolStripMenuItem childItem = new ToolStripMenuItem()
                    {
                        Name = server,
                        Text = server,
                        ImageIndex = node.ImageIndex,
                        ImageScaling = ToolStripItemImageScaling.None,
                        Tag = childNode
                    };
                    
                    childItem.Click += ContextCountryClick;
                    parentMenuItem.DropDownItems.Add(childItem);
                    parent.Nodes.Add(childNode);
                }
                else
                {
                    treeViewCountries.Nodes.Add(node);
                    ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem()
                    {
                        Name = node.Name,
                        Text = node.Name,
                        ImageIndex = node.ImageIndex, 
                        ImageScaling = ToolStripItemImageScaling.None,
                        Tag = node,
                    };
                    toolStripMenuItem.Click += ContextCountryClick;
                    contextMenuStripNicon.Items.Insert(0, toolStripMenuItem);
                }
                
            }

            // Moves the Doublevpn group to the last tree position. In the menu it goes to Count -
            // 5: the designer adds a separator and four fixed items, so this places it just above
            // the separator.
            if (doubleParent != null)
            {
                treeViewCountries.Nodes.Remove(doubleParent);
                treeViewCountries.Nodes.Insert(treeViewCountries.Nodes.Count, doubleParent);
                doubleParent = null;
            }
            
            if (doubleParentMenuItem != null)
            {
                contextMenuStripNicon.Items.Remove(doubleParentMenuItem);
                contextMenuStripNicon.Items.Insert(contextMenuStripNicon.Items.Count - 5, doubleParentMenuItem);
                doubleParentMenuItem = null;
            }
            // Only free licenses get this pass, which shows servers from the API list that have no
            // local config as gray entries that lead to the purchase dialog.
            if (_settings.Free)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>();
                ResourceSet resources = Resources.ResourceManager.GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, true);
                foreach (string totalNode in _allCountries)
                {
                    string country = totalNode.Trim();
                    if (string.IsNullOrEmpty(country))
                    {
                        continue;
                    }

                    if (country.Contains(','))
                    {
                        string countryName = country.Split(',')[0].Trim();
                        string serverName = country.Split(',')[1].Trim();

                        CountryTreeNode parent = null;
                        ToolStripMenuItem parentItem = null;
                        if (treeViewCountries.Nodes.ContainsKey(countryName))
                        {
                            parent = (CountryTreeNode)treeViewCountries.Nodes[countryName];
                        }
                        if (contextMenuStripNicon.Items.ContainsKey(countryName))
                        {
                            parentItem = contextMenuStripNicon.Items[countryName] as ToolStripMenuItem;
                        }
                        // The gray flag is looked up as the name with spaces turned into
                        // underscores plus "_disabled"; if that resource is missing, image 0 is
                        // used.
                        Object disabledFlag = resources.GetObject(countryName.Replace(" ", "_") + "_disabled");
                        if (parent == null)
                        {
                            parent = new CountryTreeNode()
                            {
                                Name = countryName,
                                Text = countryName,
                                Disabled = true
                            };
                            

                            if (disabledFlag == null)
                            {
                                parent.ImageIndex = 0;
                                parent.SelectedImageIndex = 0;
                            }
                            else
                            {
                                // The index is read before the Add, so it points at the image
                                // appended on the next line.
                                parent.ImageIndex = _il.Images.Count;
                                parent.SelectedImageIndex = _il.Images.Count;
                                _il.Images.Add((Image)(disabledFlag));
                            }
                            parent.ForeColor = Color.Gray;
                            treeViewCountries.Nodes.Add(parent);
                        }
                        if (parentItem == null)
                        {
                            parentItem = new ToolStripMenuItem()
                            {
                                Name = countryName,
                                Text = countryName,
                                ImageIndex = parent.ImageIndex,
                                ImageScaling = ToolStripItemImageScaling.None,
                                Tag = parent
                            };
                            
                            parentItem.ForeColor = Color.Gray;
                            parentItem.Click += ContextCountryClick;
                            contextMenuStripNicon.Items.Insert(0, parentItem);
                        }
                        if (parent.Name == "Doublevpn")
                        {
                            doubleParent = parent;
                        }
                        if (parentItem.Name == "Doublevpn")
                        {
                            doubleParentMenuItem = parentItem;
                        }
                        // A child under an enabled local parent still needs a gray icon: the
                        // "_disabled" image is added once per parent and its index cached in
                        // indexes. Children of a disabled parent reuse the parent's image.
                        int index = 0;
                        if (!parent.Disabled)
                        {
                            if (indexes.ContainsKey(parent.Name))
                            {
                                index = indexes[parent.Name];
                            }
                            else
                            {
                                if (disabledFlag == null)
                                {
                                    index = 0;
                                }
                                else
                                {
                                    index = _il.Images.Count;
                                    _il.Images.Add((Image)(disabledFlag));
                                    indexes.Add(parent.Name, index);
                                }
                            }
                        }
                        else
                        {
                            index = parent.ImageIndex;
                        }
                        
                        CountryTreeNode childNode = new CountryTreeNode()
                        {
                            Name = serverName,
                            Text = serverName,
                            Disabled = true,
                            ImageIndex = index,
                            SelectedImageIndex = index
                        };

                        ToolStripMenuItem childItem = new ToolStripMenuItem()
                        {
                            Name = serverName,
                            Text = serverName,
                            ImageIndex = index,
                            Tag = childNode,
                            ImageScaling = ToolStripItemImageScaling.None,
                            ForeColor = Color.Gray
                        };

                        childItem.Click += ContextCountryClick;
                        parentItem.DropDownItems.Add(childItem);
                        childNode.ForeColor = Color.Gray;
                        parent.Nodes.Add(childNode);
                    }
                    else
                    {
                        // A plain name already present in the tree is a local config and is
                        // skipped; any other name gets a gray node using the normal flag resource.
                        if (!treeViewCountries.Nodes.ContainsKey(country))
                        {
                            CountryTreeNode countryNode = new CountryTreeNode()
                            {
                                Name = country,
                                Text = country,
                                Disabled = true
                            };
                            Object flag = resources.GetObject(country.Replace(" ", "_"));
                            if (flag == null)
                            {
                                countryNode.ImageIndex = 0;
                                countryNode.SelectedImageIndex = 0;
                            }
                            else
                            {
                                countryNode.ImageIndex = _il.Images.Count;
                                countryNode.SelectedImageIndex = _il.Images.Count;
                                _il.Images.Add((Image)(flag));
                            }
                            
                            ToolStripMenuItem countryItem = new ToolStripMenuItem()
                            {
                                Name = totalNode,
                                Text = totalNode,
                                ImageIndex = countryNode.ImageIndex,
                                ImageScaling = ToolStripItemImageScaling.None,
                                Size = new Size(26,26),
                                Tag = countryNode
                            };
                            countryItem.Click += ContextCountryClick;
                            countryItem.ForeColor = Color.Gray;
                            contextMenuStripNicon.Items.Insert(0, countryItem);
                            countryNode.ForeColor = Color.Gray;
                            treeViewCountries.Nodes.Add(countryNode);
                        }
                    }
                }
            }
            // Repeats the Doublevpn move because the free pass may have created or reused that
            // group after the first move.
            if (doubleParent != null)
            {
                treeViewCountries.Nodes.Remove(doubleParent);
                treeViewCountries.Nodes.Insert(treeViewCountries.Nodes.Count, doubleParent);
                doubleParent = null;
            }
            
            if (doubleParentMenuItem != null)
            {
                contextMenuStripNicon.Items.Remove(doubleParentMenuItem);
                contextMenuStripNicon.Items.Insert(contextMenuStripNicon.Items.Count - 5, doubleParentMenuItem);
                doubleParentMenuItem = null;
            }
            // The menu gets the image list only after every image has been added, so indexes set
            // above are valid by then.
            treeViewCountries.EndUpdate();
            contextMenuStripNicon.ImageList = _il;
        }

        /// <summary>
        /// Shown for Disabled entries; the call blocks until the dialog closes.
        /// </summary>
        private static void ShowBuy()
        {
            BuyForm form = new BuyForm();
            form.ShowDialog();
        }

        /// <summary>
        /// Handles every generated tray item and reads the node from Tag; Disabled nodes open the
        /// purchase dialog. When disconnected, a parent click picks a random enabled child and
        /// connects. When connected, it disconnects first and reconnects only if the clicked node
        /// differs from _selected, so clicking the server in use just disconnects. Clicking a
        /// parent whose random child is connected counts as different and reconnects to a new
        /// random child. Clicks while connecting or not activated are ignored.
        /// </summary>
        private void ContextCountryClick(object sender, EventArgs e)
        {
            CountryTreeNode node = (CountryTreeNode) ((ToolStripMenuItem) sender).Tag;
            if (node.Disabled)
            {
                ShowBuy();
                return; 
            }
            switch (_state)
            {
                case State.Disconnected:
                    if (node.IsParent)
                    {
                        Random rand = new Random();
                        List<CountryTreeNode> nodes = node.Nodes.Cast<CountryTreeNode>()
                            .Where(q => !q.Disabled).ToList();
                        // Random.Next excludes its upper bound, so any index from 0 to Count - 1
                        // can be drawn; a parent with no enabled children falls back to itself.
                        if (nodes.Count == 0) nodes.Add(node);
                        _selected = nodes[rand.Next(0, nodes.Count)];
                    }
                    else _selected = node;
                    Connect();
                    break;
                case State.Connected:
                    ChangeState(State.Disconnected);
                    // Compares the node in use with the clicked one; a match means the user only
                    // wanted to disconnect.
                    if (!Equals(_selected,node))
                    {
                        if (node.IsParent)
                        {
                            Random rand = new Random();
                            List<CountryTreeNode> nodes = node.Nodes.Cast<CountryTreeNode>().Where(q => !q.Disabled).ToList();
                            if (nodes.Count == 0) nodes.Add(node);
                            _selected = nodes[rand.Next(0, nodes.Count)];
                        }
                        else _selected = node;
                        Connect();
                    }
                    break;
                case State.NotActivated:
                case State.Connecting:
                    break;
                default:
                    // Reached only for a State value outside the four declared members.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Marks the connected server in the tray menu. It walks from the end and skips non-menu
        /// items such as the separator. Only items with a node Tag are recoloured.
        /// </summary>
        private void SetColored(string name)
        {
            for (int index = contextMenuStripNicon.Items.Count-1; index >=0; index--)
            {
                ToolStripMenuItem item = contextMenuStripNicon.Items[index] as ToolStripMenuItem;
                if (item == null)
                {
                    continue;
                }
                if (item.Tag != null)
                {
                    // A top-level item turns green when its text equals name and is reset
                    // otherwise, so the empty string passed by ChangeState(Disconnected) clears
                    // it.
                    item.BackColor = item.Text == name ? Color.LightGreen : SystemColors.Control;
                }
                // A matching child also turns its parent green after the parent's own check.
                // Children never reset the parent, so a parent stays green if it or any child
                // matches.
                foreach (ToolStripMenuItem subitem in item.DropDownItems.Cast<ToolStripMenuItem>().Where(subitem => subitem.Tag != null))
                {
                    if (subitem.Text == name)
                    {
                        item.BackColor = subitem.BackColor = Color.LightGreen;
                    }
                    else
                    {
                        subitem.BackColor = SystemColors.Control;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds _countries and _il from the .ovpn files in the Countries folder whose path
        /// contains the license code. With no folder or no code the list stays empty, and nothing
        /// else changes. Each file is first rewritten to match the DNS and mssfix settings, then
        /// its name is parsed into a display name, protocol and flag key. Tagged tray items are
        /// removed here, so this must run before ShowCountries or the menu would repeat entries.
        /// </summary>
        private void FillCountries()
        {
            _countries = new List<CountryTreeNode>();
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Countries"))
            {
                return;
            }
            if (string.IsNullOrEmpty(_settings.Code))
            {
                return;
            }
            ResourceSet resources = Resources.ResourceManager.GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, true);
            _il = new ImageList();
            _il.ColorDepth = ColorDepth.Depth32Bit;
            _il.Images.Add((Bitmap)(resources.GetObject("Unknown")));
            _il.Images.Add((Bitmap)(resources.GetObject("avto")));
            // Removes from the end so indexes stay valid while deleting; designer items have no
            // Tag and survive.
            for (int index = contextMenuStripNicon.Items.Count - 1; index >= 0; index--)
            {
                if (contextMenuStripNicon.Items[index].Tag != null)
                    contextMenuStripNicon.Items.RemoveAt(index);
            }
            // Two placeholders, one per protocol, so Autoselect appears whichever protocol
            // ShowCountries filters for.
            _countries.Add(new CountryTreeNode() {Text = _autoselect, Name = _autoselect, ImageIndex = 1, SelectedImageIndex = 1 });
            _countries.Add(new CountryTreeNode() { Text = _autoselect, Name = _autoselect, ImageIndex = 1, SelectedImageIndex = 1, UDP = true});

            // Starts at 2 to match the two images already in the list and grows only when a flag
            // is added, so it always equals the next image index.
            int imageIndex = 2;
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "Countries"))
            {
                if (!file.EndsWith(".ovpn") || !file.Contains(_settings.Code))
                {
                    continue;
                }
                try
                {
                    // With EncryptDnsQueries false, the two block-outside-dns lines are commented
                    // out with '#'; with true they are uncommented; a null setting leaves the file
                    // alone. Lines are compared after Trim, and the file is rewritten only if one
                    // of them was found.
                    if ((_settings.EncryptDnsQueries.HasValue) && (!_settings.EncryptDnsQueries.Value))
                    {
                        List<String> lines = new List<String>(File.ReadAllLines(file));
                        int ignoreOptionLine = lines.FindIndex(line => line.Trim() == "ignore-unknown-option block-outside-dns");
                        int blockDnsLine = lines.FindIndex(line => line.Trim() == "block-outside-dns");
                        if (ignoreOptionLine != -1)
                        {
                            lines[ignoreOptionLine] = "#ignore-unknown-option block-outside-dns";
                        }
                        if (blockDnsLine != -1)
                        {
                            lines[blockDnsLine] = "#block-outside-dns";
                        }
                        if (ignoreOptionLine != -1 || blockDnsLine != -1)
                        {
                            System.IO.File.WriteAllLines(file, lines.ToArray());
                        }
                    }
                    else if ((_settings.EncryptDnsQueries.HasValue) && (_settings.EncryptDnsQueries.Value))
                    {
                        List<String> lines = new List<String>(File.ReadAllLines(file));
                        int ignoreOptionLine = lines.FindIndex(line => line.Trim() == "#ignore-unknown-option block-outside-dns");
                        int blockDnsLine = lines.FindIndex(line => line.Trim() == "#block-outside-dns");
                        if (ignoreOptionLine != -1)
                        {
                            lines[ignoreOptionLine] = "ignore-unknown-option block-outside-dns";
                        }
                        if (blockDnsLine != -1)
                        {
                            lines[blockDnsLine] = "block-outside-dns";
                        }
                        if (ignoreOptionLine != -1 || blockDnsLine != -1)
                        {
                            System.IO.File.WriteAllLines(file, lines.ToArray());
                        }
                    }


                    // Same toggling for the "mssfix 0" line, driven by HideUseVpn; a null setting
                    // leaves the file unchanged.
                    if ((_settings.HideUseVpn.HasValue) && (!_settings.HideUseVpn.Value))
                    {
                        List<String> lines = new List<String>(File.ReadAllLines(file));
                        int mssfixLine = lines.FindIndex(line => line.Trim() == "mssfix 0");
                        if (mssfixLine != -1)
                        {
                            lines[mssfixLine] = "#mssfix 0";
                        }
                        if (mssfixLine != -1)
                        {
                            System.IO.File.WriteAllLines(file, lines.ToArray());
                        }
                    }
                    else if ((_settings.HideUseVpn.HasValue) && (_settings.HideUseVpn.Value))
                    {
                        List<String> lines = new List<String>(File.ReadAllLines(file));
                        int mssfixLine = lines.FindIndex(line => line.Trim() == "#mssfix 0");
                        if (mssfixLine != -1)
                        {
                            lines[mssfixLine] = "mssfix 0";
                        }
                        if (mssfixLine != -1)
                        {
                            System.IO.File.WriteAllLines(file, lines.ToArray());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + string.Format("Ошибка при обновлении файла настроек '{0}'", file));
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ex);
                }
                

                CountryTreeNode node = new CountryTreeNode();
                node.Path = file;
                // Strips prefixes, code, folder and extension from the path. With code "abc", a
                // file Countries\VPN_abc_United_States#New_York_udp.ovpn becomes
                // "United_States#New_York_udp". The _udp suffix then sets UDP, and the Text
                // becomes "United States, New York".
                string newCode = file.Replace("VPN_", "").Replace("FREE_", "").Replace(_settings.Code + "_", "").Replace(AppDomain.CurrentDomain.BaseDirectory + "Countries" + Path.DirectorySeparatorChar, "").Replace(".ovpn", "").Trim();
                if (newCode.EndsWith("_udp"))
                {
                    newCode = newCode.Replace("_udp", "");
                    node.UDP = true;
                }
                node.Text = newCode.Replace("_", " ").Replace("#", ", ");
                node.Name = node.Text;
                // The flag resource key is the part before '#', "United_States" in that example; a
                // missing resource uses image 0 and does not advance imageIndex.
                if (newCode.Contains('#'))
                    newCode = newCode.Split('#')[0];
                var flag = resources.GetObject(newCode);
                if (flag == null)
                {
                    node.ImageIndex = 0;
                    node.SelectedImageIndex = 0;
                }
                else
                {
                    node.ImageIndex = imageIndex;
                    node.SelectedImageIndex = imageIndex;
                    _il.Images.Add((Bitmap)(flag));
                    imageIndex++;
                }
                _countries.Add(node);
            }
        }

        /// <summary>
        /// Returns the response body. On a WebException it returns the socket error code as text
        /// when the inner exception is a SocketException, and the exception message otherwise.
        /// Callers therefore search the returned string instead of catching. Only the part before
        /// '?' is logged, which keeps the encrypted parameters out of the log. Other exception
        /// types propagate to the caller.
        /// </summary>
        private static string GetResponse(string url)
        {
            WebClientWithTimeout client = new WebClientWithTimeout();
            try
            {
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "URL:" + url.Split('?')[0]);
                string response = client.DownloadString(url);
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Result:" + response);
                return response;
            }
            catch (WebException stringException)
            {
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + stringException);
                if (stringException.InnerException is SocketException)
                {
                    return ((SocketException)stringException.InnerException).ErrorCode.ToString();
                }
                return stringException.Message;
            }
        }

        /// <summary>
        /// Copies _settings into the controls and also applies side effects: it re-adds the saved
        /// server, switches the activation controls and rebuilds the server list for the stored
        /// protocol.
        /// </summary>
        private void LoadSettingsToControls()
        {
            checkBoxAutorun.Checked = _settings.Autorun;
            checkBoxAutoconnect.Checked = _settings.Autoconnect;
            checkBoxHide.Checked = _settings.Hide;
            radioButtonTcp.Checked = !_settings.UDP;
            radioButtonUdp.Checked = _settings.UDP;

            radioButtonDNSEnabled.Checked = _settings.DNSEnabled.GetValueOrDefault();
            cueTextBoxDns.Text = _settings.DNS;
            cueTextBoxDns.Enabled = _settings.DNSEnabled.GetValueOrDefault();

            radioButtonEncryptDnsQueries.Checked = _settings.EncryptDnsQueries.GetValueOrDefault();
            checkBoxHideUseVpn.Checked = _settings.HideUseVpn.GetValueOrDefault();
            checkBoxBlockIpv6Leak.Checked = _settings.BlockIpv6Leak.GetValueOrDefault();

            // On OS version 5.1 the encrypted-DNS and IPv6 options are unchecked and disabled, and
            // their reboot hint is hidden.
            if ((Environment.OSVersion.Version.Major == 5))
            {
                if ((Environment.OSVersion.Version.Minor == 1))
                {
                    radioButtonEncryptDnsQueries.Checked = false;
                    radioButtonEncryptDnsQueries.Enabled = false;
                    checkBoxBlockIpv6Leak.Checked = false;
                    checkBoxBlockIpv6Leak.Enabled = false;
                    label3.Visible = false;
                }
            }
            
            // A server saved earlier is placed first so it is tried before the built-in ones; the
            // Contains check stops a second insert when buttonCancel_Click calls this again.
            if (!string.IsNullOrEmpty(_settings.ServerIp) && !serverList.Contains(_settings.ServerIp))
            {
                serverList.Insert(0, _settings.ServerIp);
            }
            if (!string.IsNullOrEmpty(_settings.Email))
            {
                ShowSend(false);
            }
            if (!string.IsNullOrEmpty(_settings.Code))
            {
                ShowActivate(false);
                textBoxActivationCode.Text = _settings.Code;
            }
            // Rebuilds the tree so it matches the protocol just loaded into the radio buttons.
            UpdateCountries();
        }

        /// <summary>
        /// Swaps two control groups that are always in opposite states: true unlocks code entry and
        /// the apply button, false shows the edit button, the license label and the main-page
        /// button.
        /// </summary>
        private void ShowActivate(bool show)
        {
            textBoxActivationCode.Enabled = show;
            buttonActivationCode.Visible = show;
            buttonActivationCode.Enabled = show;
            buttonActiveMain.Visible = buttonEditActivation.Visible = labelActive2.Visible = !show;
        }
        /// <summary>
        /// Copies the controls into _settings and returns false when custom DNS is chosen with an
        /// unparsable address. The checkbox options are already copied at that point, but the DNS
        /// address and protocol are not. A valid address is stored in the form IPAddress.ToString
        /// gives. The tree is rebuilt before the IPv6 change is applied.
        /// </summary>
        private bool ReadSettings()
        {
            // Coalesced to false, so it is never null; together with nowLevel coming from a
            // checkbox, the change test below reduces to comparing the old and new values.
            bool? wasLevel = _settings.BlockIpv6Leak ?? false;
            _settings.Autorun = checkBoxAutorun.Checked;
            _settings.Autoconnect = checkBoxAutoconnect.Checked;
            _settings.Hide = checkBoxHide.Checked;
            _settings.DNSEnabled = radioButtonDNSEnabled.Checked;
            _settings.EncryptDnsQueries = radioButtonEncryptDnsQueries.Checked;
            _settings.HideUseVpn = checkBoxHideUseVpn.Checked;
            _settings.BlockIpv6Leak = checkBoxBlockIpv6Leak.Checked;
            if (radioButtonDNSEnabled.Checked)
            {
                IPAddress dns = null;
                IPAddress.TryParse(cueTextBoxDns.Text.Trim(), out dns);
                if (dns == null)
                {
                    MessageBox.Show(Resources.MainForm_ReadSettings_Введите_корректный_IP_адрес);
                    return false;
                }
                _settings.DNS = dns.ToString();
            }
            if (radioButtonTcp.Checked)
            {
                _settings.UDP = false;
            }
            else if(radioButtonUdp.Checked)
            {
                _settings.UDP = true;
            }
            // Rebuilds the list at once so a protocol change shows before buttonOk_Click saves.
            UpdateCountries();
            try
            {
                bool? nowLevel = _settings.BlockIpv6Leak;
                // Only a changed IPv6 option touches the registry. cmd runs reg add to write
                // DisabledComponents under the Tcpip6 parameters, 0xFF when blocking and 0
                // otherwise, and the user is told to reboot. Process.Start does not wait for reg
                // to finish, and an exception from starting it is logged, not shown.
                if ((wasLevel != null) && (nowLevel != null) && wasLevel.GetValueOrDefault() != nowLevel.GetValueOrDefault() ||
                    (wasLevel == null) != (nowLevel == null))
                {
                    if ((_settings.BlockIpv6Leak != null) && (_settings.BlockIpv6Leak == true))
                    {
                        string arguments = @"/c reg add HKLM\SYSTEM\CurrentControlSet\Services\Tcpip6\Parameters /v DisabledComponents /t REG_DWORD /d 0x000000FF /f";
                        Process.Start("cmd.exe", arguments);
                    }
                    else
                        if ((_settings.BlockIpv6Leak != null) && (_settings.BlockIpv6Leak == false))
                        {
                            string arguments = @"/c reg add HKLM\SYSTEM\CurrentControlSet\Services\Tcpip6\Parameters /v DisabledComponents /t REG_DWORD /d 0 /f";
                            Process.Start("cmd.exe", arguments);
                        }
                    MessageBox.Show(Resources.MainForm_ReadSettings_Для_применение_настроек_включения_отключения_IPv6_необходимо_перезагрузить_компьютер);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Ошибка при применении настроек IPv6");
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ex);
            }
            return true;
        }

        /// <summary>
        /// Switches pages in code because the tab headers are hidden. The promo and logo appear
        /// only on the main page, index 0, and any other index does nothing.
        /// </summary>
        private void SetPage(int index)
        {
            switch (index)
            {
                case 0:
                    tabControl1.SelectTab(tabPageMain);
                    ShowPromo(true);
                    pictureBox1.Visible = true;
                    break;
                case 1:
                    tabControl1.SelectTab(tabPageActivation);
                    ShowPromo(false);
                    pictureBox1.Visible = false;
                    break;
                case 2:
                    tabControl1.SelectTab(tabPageOptions);
                    ShowPromo(false);
                    pictureBox1.Visible = false;
                    break;
            }
        }
        



        /// <summary>
        /// Behaviour follows the state: not activated opens the activation page; disconnected
        /// connects the selected tree node, with the same Disabled and random-child handling as the
        /// tray menu; connected disconnects. Clicks while connecting are ignored.
        /// </summary>
        private void buttonConnect_Click(object sender, EventArgs e)
        {
            switch (_state)
            {
                case State.NotActivated:
                    SetPage(1);
                    break;
                case State.Disconnected:
                    if (treeViewCountries.SelectedNode == null)
                    {
                        MessageBox.Show(Resources.MainForm_buttonConnect_Click_Выберите_страну_для_подключения);
                        return;
                    }
                    _selected = (CountryTreeNode) treeViewCountries.SelectedNode;
                    if (_selected.Disabled)
                    {
                        ShowBuy();
                        return;
                    }
                    if (_selected.IsParent)
                    {
                        Random rand = new Random();
                        List<CountryTreeNode> nodes = _selected.Nodes.Cast<CountryTreeNode>().Where(q => !q.Disabled).ToList();
                        if (nodes.Count == 0)
                            nodes.Add(_selected);
                        _selected = nodes[rand.Next(0, nodes.Count)];
                    }
                    Connect();
                    break;
                case State.Connected:
                    ChangeState(State.Disconnected);
                    break;
            }
        }

        /// <summary>
        /// Picks uniformly among nodes of the current protocol, excluding Autoselect. When there
        /// are none, Random.Next(0, 0) returns 0, ElementAtOrDefault gives null, and Connect then
        /// shows the choose-a-country message.
        /// </summary>
        private void RandomSelect()
        {
            Random rand = new Random();
            _selected =
                _countries.Where(q => q.UDP == _settings.UDP && q.Text != _autoselect).ElementAtOrDefault(
                    rand.Next(0, _countries.Where(q => q.UDP == _settings.UDP && q.Text != _autoselect).ToList().Count));
        }

        /// <summary>
        /// Turns Autoselect into a real node, saves it as LastCountry and highlights it. It then
        /// switches to Connecting and clears _running and _connecting before starting RunVpn, so
        /// stale results from an earlier run are not acted on. timerRun is started here so it picks
        /// up what RunVpn reports.
        /// </summary>
        private void Connect()
        {
            if (_selected != null && _selected.Text == _autoselect)
                RandomSelect();
            if (_selected == null)
            {
                MessageBox.Show(Resources.MainForm_buttonConnect_Click_Выберите_страну_для_подключения);
                return;
            }
            _nicon.BalloonTipText = "";
            _settings.LastCountry = _selected.Text;
            _settings.Save();
            SetColored(_selected.Text);
            ChangeState(State.Connecting);
            _running = false;
            _connecting = false;
            if (!timerRun.Enabled)
                timerRun.Start();
            Thread thread = new Thread(RunVpn);
            thread.Start();
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick an unused loopback port; the listener is stopped and
        /// only the number is returned for the SOCKS bridge.
        /// </summary>
        private static int GetNextFreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Asks Tor for a fresh API host. It ends any running tor process, starts Tor with the
        /// torrc beside the executable and waits for bootstrap output. It then requests a new
        /// identity over the control port and fetches the server JSON through a local SOCKS5
        /// bridge. Tor is killed after the download. The first listed server is returned, or an
        /// empty string when the body is not valid JSON.
        /// </summary>
        private string RunTor()
        {
            //Kill tor process
            foreach (Process p in Process.GetProcessesByName("tor"))
            {
                p.Kill();
            }

            Process proc = new Process();
            proc.StartInfo.FileName = _torPath;
            proc.StartInfo.Arguments = "-f \"" + Path.GetDirectoryName(_torPath) + "\\\\torrc\"";
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.WorkingDirectory = Path.GetDirectoryName(_torPath);
            proc.Start();
            // Reads Tor's output until a line containing "100%" appears; if the stream ends first,
            // the method still goes on to the control port.
            while (!proc.StandardOutput.EndOfStream)
            {
                string line = proc.StandardOutput.ReadLine();
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + line);
                if (line.Contains("100%")) //Percentage done.
                {
                    break;
                }
            }
            //Open socket on control port.
            IPEndPoint ipEnd = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 9151);
            Socket sender = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            sender.Connect(ipEnd);

            //Authenticate
            string password = "TOR_CONTROL_PASSWORD";
            // The reply to AUTHENTICATE is read and not inspected; only the NEWNYM reply is
            // checked for a 250 status, and the socket is closed in either case.
            sender.Send(Encoding.ASCII.GetBytes(
            "AUTHENTICATE \"" + password + "\"" + Environment.NewLine));
            byte[] buffer = new byte[1024];
            int bytes = sender.Receive(buffer);
            //Ask for new identity.
            sender.Send(Encoding.ASCII.GetBytes(
            "SIGNAL NEWNYM" + Environment.NewLine));
            buffer = new byte[1024];
            bytes = sender.Receive(buffer);
            string status = Encoding.ASCII.GetString(buffer, 0, bytes);
            if (!status.Contains("250"))
            {
                sender.Shutdown(SocketShutdown.Both);
            }
            sender.Close();
            //Create socks5 proxy to Tor on 127.0.0.1:9054
            // Proxy now listens on the local port and routes it through tor using SOCKS5
            var proxy = new SocksWebProxy(new com.LandonKey.SocksWebProxy.Proxy.ProxyConfig(
                IPAddress.Parse("127.0.0.1"),
                GetNextFreePort(),
                IPAddress.Parse("127.0.0.1"),
                9054,
                com.LandonKey.SocksWebProxy.Proxy.ProxyConfig.SocksVersion.Five), true);

            //Use proxy in web client.
            WebClient client = new WebClient();

            //Set no-cache header.
            client.Headers.Add("Cache-Control", "no-cache");
            //No Caching either as you want different results.
            client.CachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);
            //Set proxy.
            client.Proxy = proxy;
            // The bridge forwards this request through Tor; the body is expected to look like
            // {"servers":["host", ...]}.
            string result = client.DownloadString("https://servers.example");

            proc.Kill();
            try
            {
                // Only a JSON reader error maps to an empty string, which AddServer treats as
                // failure before asking the user for an address.
                ServersObject servers = JsonConvert.DeserializeObject<ServersObject>(result);
                string server = servers.servers[0];
                return server;
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                return "";
            }
        }

        /// <summary>
        /// Shape of the Tor-fetched server list; RunTor uses only its first element.
        /// </summary>
        public class ServersObject
        {
            public List<string> servers { get; set; }
        }

        /// <summary>
        /// Runs on a worker thread for one connection attempt. It waits for any previous run, kills
        /// leftover OpenVPN processes, starts OpenVPN with the selected config and reads its output
        /// line by line. Each line is matched against known messages to set _running, _connecting,
        /// _ip and _errorMessage, which timerRun_Tick turns into UI changes. The loop ends on
        /// disconnect, _kill, too many errors, an auth failure or a fatal error. The finally block
        /// always kills and releases the process.
        /// </summary>
        private void RunVpn()
        {
            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_RunVpn_Создаем_процесс_для_запуска_OpenVPN);
            Process vpn = new Process { StartInfo = { FileName = _openVpnPath } };
            string dns = "";
            if (_settings.DNSEnabled.GetValueOrDefault() && _settings.EncryptDnsQueries == false)
            {
                IPAddress dnsIp = null;
                IPAddress.TryParse(_settings.DNS, out dnsIp);
                if (dnsIp != null)
                {
                    dns = string.Format("--dhcp-option DNS {0} ", dnsIp);
                }
            }
            vpn.StartInfo.Arguments = string.Format("{1}--config \"{0}\" ", _selected.Path, dns);
            vpn.StartInfo.Verb = "runas";
            vpn.StartInfo.CreateNoWindow = true;
            vpn.StartInfo.UseShellExecute = false;
            vpn.StartInfo.RedirectStandardOutput = true;
            int connectionError = 0;
            _errorMessage = "";
            _ip = "";
            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_RunVpn_Если_до_этого_было_подключение___ждём_его_завершения_);
            // Spins until the previous RunVpn's finally block clears the flag, so process handling
            // from two runs never overlaps.
            while (_vpnWorking)
            {
                
            }
            _kill = false;
            _vpnWorking = true;
            try
            {
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_RunVpn_Ищем_и_закрываем_старый_OpenVPN);
                // Called without the kill flag, it waits five seconds when any OpenVPN process
                // exists before killing it.
                FindAndKillVpn();
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_RunVpn_Запускаем_процесс_OpenVPN);
                vpn.Start();
                while (_state != State.Disconnected)
                {
                    // ReadLine blocks until OpenVPN writes, so _kill and _state are only seen
                    // after the next line arrives or the stream ends; at end of stream it returns
                    // null, which every check below skips.
                    string s = vpn.StandardOutput.ReadLine();
                    if (!string.IsNullOrEmpty(s))
                        Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_RunVpn_OpenVPN__ + s);
                    if (_kill)
                    {
                        break;
                    }
                    // Retry lines and restart lines each add one error, and the fourth error ends
                    // the run with the cannot-connect message. Restart lines under four also flag
                    // _connecting. A completed initialization resets the count, so only errors
                    // since the last successful connect are counted.
                    if (!string.IsNullOrEmpty(s) && s.Contains(Resources.MainForm_RunVpn_failed__will_try_again_in_5_seconds))
                    {
                        connectionError++;
                    }
                    if (!string.IsNullOrEmpty(s) && s.ToLower().Contains(Resources.MainForm_RunVpn_received__process_restarting))
                    {
                        connectionError++;
                        if (connectionError < 4)
                        {
                            _connecting = true;
                            _running = false;
                        }
                    }
                    if (connectionError == 4)
                    {
                        _errorMessage = Resources.MainForm_RunVpn_Невозможно_подключиться_к_выбранному_серверу;
                        _running = true;
                        break;
                    }
                    if (!string.IsNullOrEmpty(s) && s.ToLower().Contains("peer connection"))
                    {
                        // Takes the text after the last ']' and cuts it at the first ':'; for a
                        // line ending "[AF_INET]host:1194" this yields "host", which timerRun_Tick
                        // shows in the balloon.
                        _ip =
                            s.Split(new[] {']'}).LastOrDefault().
                                Split(new[] {':'})[0];
                    }
                    // This message is compared by timerRun_Tick, which clears the whole license
                    // instead of only disconnecting.
                    if (!string.IsNullOrEmpty(s) && s.ToUpper().Contains("AUTH_FAILED"))
                    {
                        _running = true;
                        _errorMessage = Resources.MainForm_RunVpn_Ошибка_авторизации;
                        break;
                    }
                    // Marks the connection as up; timerRun_Tick then switches to Connected and
                    // starts the status clock.
                    if (!string.IsNullOrEmpty(s) && s.ToLower().Contains("initialization sequence completed"))
                    {
                        _running = true;
                        connectionError = 0;
                    }
                    // Matches only when the whole line equals the fatal-error text, ignoring case.
                    if (!string.IsNullOrEmpty(s) && s.ToLower() == "Exiting due to fatal error".ToLower())
                    {
                        Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + s);
                        _running = true;
                        _errorMessage = Resources.MainForm_RunVpn_Ошибка_подключения_;
                        break;
                    }
                    // Restarts OpenVPN with the same StartInfo if it exited while still connecting
                    // or connected.
                    if (vpn.HasExited && (_state == State.Connected || _state == State.Connecting))
                    {
                        Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_RunVpn_Процесс_был_завершен__перезапускаем);
                        vpn.Start();
                    }
                }
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_RunVpn_Завершение_работы_OpenVPN);
                // Signals timerRun_Tick that the run is over so it can clear leftover error text.
                _stop = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ex);
                _errorMessage = ex.Message;
                _running = true;
            }
            finally
            {
                _vpnWorking = false;
                if (!vpn.HasExited)
                {
                    vpn.Kill();
                }
                vpn.Close();
                vpn.Dispose();
            }
        }

        /// <summary>
        /// Kills every running process with that name. With kill false it first waits five seconds,
        /// but only when such a process exists; with true it kills at once, as
        /// ChangeState(Disconnected) requires.
        /// </summary>
        private void FindAndKillVpn(bool kill = false)
        {
            Process[] procs = Process.GetProcessesByName("Openvpn");
            if (!procs.Any())
                return;
            if (!kill)
                Thread.Sleep(5000);
            foreach (
                Process proc in
                    procs.Where(proc => !proc.HasExited).ToArray())
            {
                proc.Kill();
            }
        }

        /// <summary>
        /// A one-pixel fixed item size collapses the tab headers, so pages change only through
        /// SetPage; the form is shortened by 20 pixels.
        /// </summary>
        private void HideTabControlHeaders()
        {
            tabControl1.ItemSize = new Size(0, 1);
            tabControl1.SizeMode = TabSizeMode.Fixed;
            Height -= 20;
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            SetPage(0);
        }

        private void toolStripMenuItemOptions_Click(object sender, EventArgs e)
        {
            SetPage(2);
        }

        private void ToolStripMenuItemActivation_Click(object sender, EventArgs e)
        {
            SetPage(1);
        }

        private void toolStripMenuItemClose_Click(object sender, EventArgs e)
        {
            CloseForm();
        }
        /// <summary>
        /// Setting _exit first lets MainForm_FormClosing allow the close, and disconnecting first
        /// kills OpenVPN before the window goes.
        /// </summary>
        private void CloseForm()
        {
            _exit = true;
            ChangeState(State.Disconnected);
            Close();
        }

        /// <summary>
        /// Discards edits by reloading the controls from the unchanged _settings.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            LoadSettingsToControls();
            SetPage(0);
        }

        /// <summary>
        /// Saves and applies autorun only when ReadSettings accepted the input.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            if (!ReadSettings())
            {
                return;
            }
            _settings.Save();
            setAutorun(_settings.Autorun);
            SetPage(0);
        }

        /// <summary>
        /// Reads the current user's Run key to see whether the entry exists. When enabling and it
        /// is absent, the executable path is written to the local machine Run key. When disabling,
        /// the entry is deleted from the local machine key, and a missing value is ignored. Opening
        /// that key for writing needs rights to it.
        /// </summary>
        private void setAutorun(bool run)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
            if (run)
            {
                if (key.GetValue("VPN Monster") == null)
                {
                    key.Close();
                    key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                    key.SetValue("VPN Monster", Application.ExecutablePath);
                    key.Close();
                }
                else
                {
                    key.Close();
                }
            }
            else
            {
                key.Close();
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                key.DeleteValue("VPN Monster", false);
                key.Close();
            }
        }

        /// <summary>
        /// The only writer of _state; it updates icon, button text and progress bar together. The
        /// old icon is disposed only after the new one is set.
        /// </summary>
        private void ChangeState(State state)
        {
            _state = state;
            Icon icon = _nicon.Icon;
            switch (_state)
            {
                case State.NotActivated:
                    _nicon.Icon = new Icon(Resources.Offline, SystemInformation.SmallIconSize);
                    buttonConnect.Text = Resources.MainForm_ChangeState_АКТИВИРОВАТЬ;
                    labelActive.Text = Resources.MainForm_ChangeState_Программа_не_активирована;
                    break;
                case State.Disconnected:
                    _nicon.Icon = new Icon(Resources.Offline, SystemInformation.SmallIconSize);
                    buttonConnect.Text = Resources.MainForm_ChangeState_ПОДКЛЮЧИТЬ;
                    // Disconnecting sets _kill for the RunVpn loop and kills OpenVPN at once, then
                    // clears menu highlights.
                    _kill = true;
                    FindAndKillVpn(true);
                    SetColored("");
                    // The "1" Tag marks that Connecting showed the bar, so its height is given
                    // back exactly once, whichever state comes next.
                    if (progressBar1.Tag != null && progressBar1.Tag as string == "1")
                    {
                        progressBar1.Visible = false;
                        progressBar1.Tag = null;
                        Height -= progressBar1.Height;
                    }
                    break;
                case State.Connecting:
                    _nicon.Icon = new Icon(Resources.Connecting, SystemInformation.SmallIconSize);
                    buttonConnect.Text = Resources.MainForm_ChangeState_;
                    if (progressBar1.Tag == null)
                    {
                        progressBar1.Visible = true;
                        progressBar1.Tag = "1";
                        Height += progressBar1.Height;
                    }
                    break;
                case State.Connected:
                    _nicon.Icon = new Icon(Resources.Online, SystemInformation.SmallIconSize);
                    buttonConnect.Text = Resources.MainForm_ChangeState_ОТКЛЮЧИТЬ;
                    if (progressBar1.Tag != null && progressBar1.Tag as string == "1")
                    {
                        progressBar1.Visible = false;
                        progressBar1.Tag = null;
                        // On the first connect the status label appears under the other docked
                        // controls; timerShow_Tick fills and later hides it.
                        if (!_statusLabel.Visible)
                        {
                            _statusLabel.Visible = true;
                            _statusLabel.SendToBack();
                        }
                    }
                    break;
            }
            if (icon != null && icon != _nicon.Icon)
                icon.Dispose();
        }
        
        private void buttonSendCode_Click(object sender, EventArgs e)
        {
            Process.Start("https://shop.example/free/ ");
        }

        private static void ShowSend(bool show)
        {
        }

        /// <summary>
        /// Reads the "error" field by splitting on ',' and ':'; for example "error":"5" gives 5 and
        /// the license-not-found text. With no such field FirstOrDefault yields 0, which maps to
        /// the first message, and unknown codes show the raw response.
        /// </summary>
        private void ErrorMessage(string response)
        {
            var err = response.Split(',').Where(param => param.Split(':')[0] == "\"error\"")
                    .Select(param => Int32.Parse(param.Split(':')[1].Replace("\"", ""))).FirstOrDefault();
            string message = "";
            switch (err)
            {
                case 0:
                    message = Resources.MainForm_ErrorMessage_Не_указан__или_указан_неверно__код_авторизации;
                    break;
                case 1:
                    message = Resources.MainForm_ErrorMessage_Не_выбран_метод;
                    break;
                case 2:
                    message = Resources.MainForm_ErrorMessage_Выбран_несуществующий_метод;
                    break;
                case 3:
                    message = Resources.MainForm_ErrorMessage_Не_переданы_обязательные_параметры;
                    break;
                case 4:
                    message = Resources.MainForm_ErrorMessage_Пользователь_с_таким_email_уже_получал_бесплатную_лицензию;
                    break;
                case 5:
                    message = Resources.MainForm_ErrorMessage_Код_лицензии_не_найден_возможно_лицензия_закончилась_;
                    break;
                case 100:
                    message = Resources.MainForm_ErrorMessage_Один_или_несколько_параметров_запроса_не_закодированы__или_закодирован_неверным_ключем_;
                    break;
                default:
                    message = response;
                    break;
            }
            MessageBox.Show(message);
        }
        
        /// <summary>
        /// Peer address taken from OpenVPN output by RunVpn and shown in the connection balloon.
        /// </summary>
        private string _ip = string.Empty;
        /// <summary>
        /// Asks the API for the user record of a code; the response is matched as text by
        /// IsLicenseActive.
        /// </summary>
        private string GetUser(string code)
        {
            string user =
                apiUrl + OpenSslAes.Encrypt(_ukey) +
                "&method=" + OpenSslAes.Encrypt("user") +
                "&code=" + OpenSslAes.Encrypt(code) + "&version=" + OpenSslAes.Encrypt("1.50.8");
            return GetResponse(user);
        }

        /// <summary>
        /// Starts DownloadZip on a thread and timerActivate to wait for it; _waiting must be set
        /// before the thread starts so the first tick cannot see it as finished.
        /// </summary>
        private void RequestFiles()
        {
            if (!progressBar1.Visible)
            {
                progressBar1.Visible = true;
                Height += progressBar1.Height;
            }
            Thread thread = new Thread(DownloadZip);
            _waiting = true;
            _errorMessage = "";
            timerActivate.Start();
            thread.Start();
        }

        /// <summary>
        /// Whole days left on the license, kept at -1 until HasTime computes it; ShowPromo compares
        /// it with promo.Day.
        /// </summary>
        private int _daysToEnd = -1;
        /// <summary>
        /// Shows the time left and returns whether the license is valid. A missing code or an end
        /// date in the past clears the license. With 3 days and 5 hours left the label reads
        /// "Осталось 3 дней 5 часов" and _daysToEnd becomes 3.
        /// </summary>
        private bool HasTime()
        {
            string timeString;
            bool result = false;
            if (string.IsNullOrEmpty(_settings.Code) || _settings.EndDate < DateTime.UtcNow)
            {
                timeString = Resources.MainForm_HasTime_Программа_не_активирована_;
                ClearLicense();
            }
            else
            {
                TimeSpan timeSpan = _settings.EndDate.Subtract(DateTime.UtcNow);
                timeString = string.Format("Осталось {0} дней {1} часов", timeSpan.Days, timeSpan.Hours);
                _daysToEnd = timeSpan.Days;
                result = true;
            }
            labelActive.Text = labelActive2.Text = timeString;
            if (result)
            {
                labelActive.Font = new Font(labelActive.Font, FontStyle.Bold);
                labelActive2.Font = new Font(labelActive.Font, FontStyle.Bold);
            }
            else
            {
                labelActive.Font = new Font(labelActive.Font, FontStyle.Regular);
                labelActive2.Font = new Font(labelActive.Font, FontStyle.Regular);
            }
            return result;
        }

        /// <summary>
        /// Checks the typed code against each server until a response contains the result key. If
        /// none answers usefully or authorisation fails, AddServer finds another host and the round
        /// is repeated. Error texts are tested in order: unreachable, code not found (which also
        /// clears the saved code), then anything but an ok result. On success the free flag and end
        /// date are parsed from the raw JSON text.
        /// </summary>
        private bool IsLicenseActive(bool hide = false)
        {
            string response = "";
            lock (response)
            {
                for (var ii = 0; ii < serverList.Count; ii++)
                {
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Попытка активации №" + ii);
                    string trim = textBoxActivationCode.Text.Trim();
                    if (string.IsNullOrEmpty(trim))
                    {
                        break;
                    }
                    response = GetUser(trim);

                    // Only a response carrying the result key counts as an answer; socket error
                    // codes and messages from GetResponse move on to the next server.
                    if (response.ToLower().Contains("result\":"))
                    {
                        break;
                    }
                    ChangeServer();
                }
                Console.WriteLine("Получили" + response);
                if (string.IsNullOrEmpty(response) || !response.ToLower().Contains("result") || response.ToLower().Contains("authorisation error"))
                {
                    AddServer();
                    for (var ii = 0; ii < serverList.Count; ii++)
                    {
                        Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Попытка активации №" + ii);
                        string trim = textBoxActivationCode.Text.Trim();
                        if (string.IsNullOrEmpty(trim))
                        {
                            break;
                        }
                        response = GetUser(trim);

                        if (response.ToLower().Contains("result\":"))
                        {
                            break;
                        }
                        ChangeServer();
                    }
                }
                // A "10060" code string from GetResponse, or any response without a result key, is
                // reported as unreachable, which ActivationTimer_Tick answers by looking for a new
                // server.
                if (response.ToLower().Contains("10060") || !response.ToLower().Contains("result"))
                {
                    _activationErrorMessage = "Unable to connect to the remote server";
                    return false;
                }
                if (response.ToLower().Contains("code not found"))
                {
                    _activationErrorMessage = Resources.MainForm_IsLicenseActive_Код_лицензии_не_найден__возможно_лицензия_закончилась_;
                    _settings.Code = "";
                    return false;
                }
                if (!response.ToLower().Contains("result\":\"ok"))
                {
                    _activationErrorMessage = Resources.MainForm_IsLicenseActive_Нет_подключения_к_интернету_или_firewall_блокирует_подключение;
                    return false;
                }

                // Parses fields by splitting on ',' and then ':'. For "free":"1", the quotes are
                // removed, 1 is parsed and Free becomes true. The free key is matched with
                // Contains, so it is found even as the first field with the opening brace.
                // license_end is read as whole seconds after the Unix epoch.
                foreach (string param in response.Split(','))
                {
                    if (param.Split(':')[0].Contains("\"free\""))
                    {
                        int free = int.Parse(param.Split(':')[1].Replace("\"", ""));
                        _settings.Free = free == 1;
                    }
                    if (param.Split(':')[0] == "\"license_end\"")
                    {
                        int dateunix = int.Parse(param.Split(':')[1].Replace("\"", ""));
                        DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        _settings.EndDate = dtDateTime.AddSeconds(dateunix);
                    }
                }
                // DoInit passes true so the check runs without overwriting the saved code with the
                // text box contents.
                if (!hide)
                    _settings.Code = textBoxActivationCode.Text.Trim();
                return true;
            }
        }

        /// <summary>
        /// Rejects an empty code before starting the threaded activation.
        /// </summary>
        private void buttonActivationCode_Click(object sender, EventArgs e)
        {
            var code = textBoxActivationCode.Text.Trim();
            if (string.IsNullOrEmpty(code))
            {
                MessageBox.Show(Resources.MainForm_buttonActivationCode_Click_Введите_код_активации);
                return;
            }
            DoActivation();
        }

        bool isActivating = false;
        /// <summary>
        /// Disables the apply button and shows the bar, then runs runActivation on a thread. A 100
        /// ms timer polls isActivating until the thread finishes.
        /// </summary>
        private void DoActivation()
        {
            buttonActivationCode.Enabled = false;
            _activationErrorMessage = string.Empty;
            if (!progressBar1.Visible)
            {
                progressBar1.Visible = true;
                Height += progressBar1.Height;
            }
            Timer t = new Timer();
            t.Tick += ActivationTimer_Tick;
            t.Interval = 100;
            Thread thread = new Thread(runActivation);
            thread.Start();
            t.Start();
        }

        /// <summary>
        /// Worker for DoActivation; isActivating stays true for the whole run, so the polling timer
        /// handles the result only after _activationErrorMessage is final.
        /// </summary>
        private void runActivation()
        {
            isActivating = true;
            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "цикл");
            // Waits for DoInit to finish so both threads do not rotate servers and write shared
            // messages at once.
            while (!init) { }
            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "конец цикла");
            try
            {
                if (!IsLicenseActive())
                {
                    if (string.IsNullOrEmpty(_activationErrorMessage))
                        _activationErrorMessage = "Ошибка при активации";
                }
            }
            catch (Exception ex)
            {
                _activationErrorMessage = ex.Message;
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ex);
            }
            isActivating = false;
        }

        /// <summary>
        /// Acts once the activation thread is done and stops its own timer. An unreachable-server
        /// error triggers AddServer and a fresh DoActivation, and other errors are shown. A valid
        /// license disconnects, remembers whether a connection existed, and downloads new config
        /// files.
        /// </summary>
        private void ActivationTimer_Tick(object sender, EventArgs e)
        {
            if (isActivating)
                return;
            Timer temp = sender as Timer;
            temp.Stop();
            if (!string.IsNullOrEmpty(_activationErrorMessage))
            {
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Ошибка во время активации:" + _activationErrorMessage);
                buttonActivationCode.Enabled = true;
                // The unreachable case is recognised by the English text that IsLicenseActive
                // sets, compared in lower case.
                if (!_activationErrorMessage.ToLower().Contains("unable to connect to the remote server"))
                {
                    MessageBox.Show(_activationErrorMessage);
                    showBar(false);
                    
                }
                else
                    if (!AddServer())
                    {
                        showBar(false);
                    }
                    else
                        DoActivation();
                return;
            }
            // The API accepted the code but the end date may already be past; HasTime then clears
            // the license.
            if (!HasTime())
            {
                buttonActivationCode.Enabled = true;
                showBar(false);
                return;
            }
           
            // Remembered so DownloadZip waits for OpenVPN to stop before replacing config files.
            _wasConnected = _state == State.Connected;
            ChangeState(State.Disconnected);
            ShowActivate(false);
            SetWait();
            RequestFiles();
            
            UpdateCountries();
            _settings.Save();
        }
        /// <summary>
        /// Changes the form height only when visibility actually changes, so repeated calls cannot
        /// shrink or grow it twice.
        /// </summary>
        private void showBar(bool show)
        {
            if (!progressBar1.Visible && show)
            {
                progressBar1.Visible = show;
                Height += progressBar1.Height;
            }
            else
                if (progressBar1.Visible && !show)
                {
                    progressBar1.Visible = show;
                    Height -= progressBar1.Height;
                }
        }   

        private void SetWait()
        {
            buttonConnect.Text = Resources.MainForm_SetWait_ЖДИТЕ___;
        }
        
        /// <summary>
        /// Regular-expression check of an address format: a quoted or dotted local part, then a
        /// bracketed IPv4 literal or a domain with a 2–6 letter top level.
        /// </summary>
        public static bool IsValidEmail(string strIn)
        {
            return Regex.IsMatch(strIn,
    @"^(?("")("".+?""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))" +
    @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*\.)+[a-zA-Z]{2,6}))$");
        }
        private void buttonEditCode_Click(object sender, EventArgs e)
        {
            ShowSend(true);
        }
        
        private void buttonEditActivation_Click(object sender, EventArgs e)
        {
            EditActivation();
        }
        
        /// <summary>
        /// Deletes the configs and forgets the code, selection and last country, then resets the UI
        /// to not activated with an empty list.
        /// </summary>
        private void ClearLicense()
        {
            ClearDirectory();
            _selected = null;
            _settings.Code = "";
            _settings.LastCountry = "";
            _settings.Save();
            ChangeState(State.NotActivated);
            ShowActivate(true);
            UpdateCountries();
        }

        /// <summary>
        /// Deletes the Countries folder and all its files if it exists.
        /// </summary>
        private static void ClearDirectory()
        {
            if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Countries"))
                Directory.Delete(AppDomain.CurrentDomain.BaseDirectory + "Countries", true);
        }
        

        /// <summary>
        /// Runs on a thread. It asks each server for the archive link until a response contains
        /// "zip", pausing two seconds between failures, then downloads the archive beside the
        /// executable. The old Countries folder is deleted only after the download succeeds, and
        /// the archive is then extracted and removed. Any failure sets _errorMessage, and _waiting
        /// is always cleared at the end.
        /// </summary>
        private void DownloadZip() 
        {
            try
            {
            if (_wasConnected)
            {
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_DownloadZip_Ждём_завершение_процесса__3_секунды);
                Thread.Sleep(3000); //Чтобы не было конфликта с процессом OpenVPN
                _wasConnected = false;
            }

            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_DownloadZip_Скачиваем_архив_с_файлами_конфигурации_);

            string response = "";
            _errorMessage = "";
            for (int i = 0; i < serverList.Count; i++)
            {
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + string.Format("Попытка скачать архив №{0}", i + 1));
                response =
                    GetResponse(apiUrl + OpenSslAes.Encrypt(_ukey) + "&method=" + OpenSslAes.Encrypt("zip") + "&code=" +
                                OpenSslAes.Encrypt(_settings.Code) + "&version=" + OpenSslAes.Encrypt("1.50.8"));
                if (!response.Contains("zip"))
                {
                    ChangeServer();
                    _errorMessage = Resources.MainForm_DownloadZip_Ошибка_скачивания_архива_с_файлами_конфигурации_;
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + _errorMessage);
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Response:" + response);
                    Thread.Sleep(2000);
                }
                else
                {
                    _errorMessage = "";
                    break;
                }
            }
            if (!string.IsNullOrEmpty(_errorMessage))
            {
                _waiting = false;
                return;
            }
            using (var client = new MyWebClient())
            {
                // The first field, {"zip":", is eight characters long, so Remove(0, 8) leaves the
                // link; escaped slashes are restored and quotes stripped.
                var address = response.Split(',')[0].Remove(0, 8).Replace("\\/", "/").Replace("\"", "");
                client.DownloadFile(address, AppDomain.CurrentDomain.BaseDirectory + "countries.zip");
                while (client.IsBusy)
                {

                }
            }
            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_DownloadZip_Архив_скачался__Удаляем_директорию_);
            // The old folder is deleted only after a successful download, so a failed download
            // keeps the current configs.
            ClearDirectory();
            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_DownloadZip_Директория_удалена__Создаем_новую_директорию_);
            Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Countries");
            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_DownloadZip_Распаковываем_архив_);
            using (ZipFile zip = ZipFile.Read(AppDomain.CurrentDomain.BaseDirectory + "countries.zip"))
            {
                string countriesDir = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "Countries");
                string countriesPrefix = countriesDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // Each entry's full path must start with the Countries folder plus a separator;
                // entries that would land elsewhere are logged and skipped.
                foreach (ZipEntry e in zip)
                {
                    string entryPath = Path.GetFullPath(Path.Combine(countriesDir, e.FileName));
                    if (!entryPath.StartsWith(countriesPrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Пропускаем файл архива:" + e.FileName);
                        continue;
                    }
                    e.Extract(AppDomain.CurrentDomain.BaseDirectory + "Countries", ExtractExistingFileAction.OverwriteSilently);
                }
            }
            
            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_DownloadZip_Архив_распакован__Удаляем_его_);
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "countries.zip");
            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_DownloadZip_Завершение_обновления_файлов_);
            }
            catch (Exception ex)
            {
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ex);
                _errorMessage = ex.Message;
            }
            finally
            {
                _waiting = false;
            }
        }
        /// <summary>
        /// Server-list version reported by CheckUpVersion, set only when newer than the saved one;
        /// -1 means nothing newer was found.
        /// </summary>
        private int _upversion = -1;

        /// <summary>
        /// Waits for DownloadZip to finish. On error it tries AddServer and downloads again, or
        /// gives up if that fails. On success it stores a newer server version, resets to
        /// disconnected on the main page and hides the bar.
        /// </summary>
        private void timerActivate_Tick(object sender, EventArgs e)
        {
            if (_waiting)
                return;
            timerActivate.Stop();
            if (!string.IsNullOrEmpty(_errorMessage))
            {
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_timerActivate_Tick_Ошибка_во_время_активации_);
                if (!AddServer())
                {
                    return;
                }
                RequestFiles();
                UpdateCountries();
                return;
            }
            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") +
                              "Обновляем версию серверов");
            CheckUpVersion();
            if (_upversion > _settings.UpVersion)
            {
                _settings.UpVersion = _upversion;
                _settings.Save();
            }
            ChangeState(State.Disconnected);
            SetPage(0);
            UpdateCountries();
            progressBar1.Visible = false;
            Height -= progressBar1.Height;
        }

        /// <summary>
        /// Runs FillCountries and then ShowCountries in the order they need, then shows the
        /// creation time of the first file in the folder as the last update.
        /// </summary>
        private void UpdateCountries()
        {
            FillCountries();
            ShowCountries();
            if (_countries.Count <= 0)
            {
                return;
            }
            labelLastUpdate.Text = new FileInfo(Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "Countries").FirstOrDefault()).CreationTime.ToString();
        }

        /// <summary>
        /// Downloads the config archive again; the list is rebuilt at once from current files and
        /// again when timerActivate_Tick sees the download finish.
        /// </summary>
        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            RequestFiles();
            UpdateCountries();
        }

        /// <summary>
        /// Minimizing hides the window so only the tray icon remains.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            if (FormWindowState.Minimized == WindowState)
            {
                Hide();
            }
        }
        private void buttonBuyCode_Click(object sender, EventArgs e)
        {
            Process.Start("https://shop.example/order");
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            Process.Start("https://shop.example");
        }
        /// <summary>
        /// Polls every 500 ms for what RunVpn reports. _connecting switches the UI back to
        /// Connecting. _running is consumed once: with no error it shows the balloon, minimizes if
        /// configured, switches to Connected and starts the clock. With an error it clears the
        /// license on auth failure or disconnects otherwise, then shows the message. _stop finally
        /// clears leftover error text.
        /// </summary>
        private void timerRun_Tick(object sender, EventArgs e)
        {
            if (_connecting)
            {
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_timerRun_Tick_Пропало_подключение__Подключаемся_заново_);
                ChangeState(State.Connecting);
                _connecting = false;
            }
            if (_running)
            {
                _running = false;
                try
                {
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_timerRun_Tick_Завершен_запуск_OpenVPN__Меняем_статус_и_показываем_подсказку_);
                    if (string.IsNullOrEmpty(_errorMessage))
                    {
                        if (_selected != null)
                        {
                            _nicon.BalloonTipText = string.Format("Установлено подключение к серверу \"{0}\" IP:{1}",
                                _selected.Text, _ip);
                            if (_settings.Hide)
                                WindowState = FormWindowState.Minimized;
                            _nicon.ShowBalloonTip(500, _nicon.BalloonTipTitle,
                                _nicon.BalloonTipText, ToolTipIcon.Info);
                        }
                        ChangeState(State.Connected);
                        _dateStart = DateTime.Now;
                        timerShow.Start();
                    }
                    else
                    {
                        Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_timerRun_Tick_Получили_ошибку_во_время_работы_OpenVPN);
                        Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_timerRun_Tick_Ошибка_ + _errorMessage);
                        // The resource text set by RunVpn on AUTH_FAILED identifies a rejected
                        // license, which is cleared rather than simply disconnected.
                        if (_errorMessage == Resources.MainForm_RunVpn_Ошибка_авторизации)
                        {
                            ClearLicense();
                        }
                        else
                            ChangeState(State.Disconnected);
                        MessageBox.Show(_errorMessage);
                        _errorMessage = "";
                        _stop = true;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ex);
                    _stop = true;
                    MessageBox.Show(ex.Message, Resources.MainForm_timerRun_Tick_Ошибка);
                }
            }
            if (!_stop)
                return;
            _errorMessage = "";
            _stop = false;
        }

        /// <summary>
        /// Ticks every 15 minutes, refreshing the license label each time; _hour reaches 4 after an
        /// hour, so the promo is fetched once per hour and the counter restarts.
        /// </summary>
        private void timerLicense_Tick(object sender, EventArgs e)
        {
            HasTime();
            _hour++;
            if (_hour != 4)
                return;
            _hour = 0;
            _promo = GetPromo();
        }

        private void buttonActiveMain_Click(object sender, EventArgs e)
        {
            SetPage(1);
        }

        private void EditActivation()
        {
            ShowActivate(true);
        }

        private void toolStripMenuItemPay_Click(object sender, EventArgs e)
        {
            Process.Start("https://shop.example/order");
        }

        private void toolStripMenuItemSite_Click(object sender, EventArgs e)
        {
            Process.Start("https://shop.example");
        }

        private void toolStripMenuItemSupport_Click(object sender, EventArgs e)
        {
            Process.Start("https://shop.example/support/");
        }

        private void выходToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CloseForm();
        }

        private void главноеМенюToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Show();
            SetPage(0);
            WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Closing from the title bar cancels and hides to the tray; only CloseForm's _exit lets
        /// the form close, and the tray icon is disposed then so it leaves the notification area.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!_exit)
            {
                e.Cancel = true;
                Hide();
            }
            else _nicon.Dispose();
        }

        private void настройкиToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Show();
            SetPage(2);
            WindowState = FormWindowState.Normal;
        }

        private void активацияToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Show();
            SetPage(1);
            WindowState = FormWindowState.Normal;
        }

        private void toolStripMenuItemAbout_Click(object sender, EventArgs e)
        {
            AboutForm form = new AboutForm();
            form.ShowDialog();
        }

        /// <summary>
        /// Double-click mirrors ContextCountryClick for the tree. Disabled nodes open the purchase
        /// dialog, and parents resolve to a random enabled child. Double-clicking the connected
        /// server only disconnects.
        /// </summary>
        private void treeViewCountries_DoubleClick(object sender, EventArgs e)
        {
            if (treeViewCountries.SelectedNode == null)
                return;
            CountryTreeNode node = ((CountryTreeNode)treeViewCountries.SelectedNode);
            if (node.Disabled)
            {
                ShowBuy();
                return;
            }
            switch (_state)
            {
                case State.Disconnected:
                    if (node.IsParent)
                    {
                        Random rand = new Random();
                        List<CountryTreeNode> nodes = node.Nodes.Cast<CountryTreeNode>()
                            .Where(q => !q.Disabled).ToList();
                        if (nodes.Count == 0) nodes.Add(node);
                        _selected = nodes[rand.Next(0, nodes.Count)];
                    }
                    else _selected = node;
                    Connect();
                    break;
                case State.Connected:
                    ChangeState(State.Disconnected);
                    if(!Equals(_selected,node))
                    {
                        if (node.IsParent)
                        {
                            Random rand = new Random();
                            List<CountryTreeNode> nodes = node.Nodes.Cast<CountryTreeNode>().Where(q => !q.Disabled).ToList();
                            if (nodes.Count == 0) nodes.Add(node);
                            _selected = nodes[rand.Next(0, nodes.Count)];
                        }
                        else _selected = node;
                        Connect();
                    }
                    break;
            }
        }

        /// <summary>
        /// Updates the status label every second while connected, e.g. 1 h 5 min 9 s shows as
        /// 01:05:09. In any other state it stops itself and hides the label.
        /// </summary>
        private void timerShow_Tick(object sender, EventArgs e)
        {
            if (_state == State.Connected)
            {
                TimeSpan time = DateTime.Now - _dateStart;
                _statusLabel.Text = string.Format("     Подключено к {0} {1}:{2}:{3}", _selected.Text, time.Hours.ToString("00"), time.Minutes.ToString("00"), time.Seconds.ToString("00"));
            }
            else
            {
                timerShow.Stop();
                Height -= progressBar1.Height;
                _statusLabel.Text = "";
                _statusLabel.Visible = false;
            }
        }

        /// <summary>
        /// The name reads inverted: true enables the menus and buttons and hides the progress bar;
        /// false shows the bar and disables them, leaving the connect button untouched unless no
        /// configs exist.
        /// </summary>
        private void LockUi(bool dolock)
        {
            if (!dolock)
            {
                if (!progressBar1.Visible)
                {
                    progressBar1.Visible = true;
                    Height += progressBar1.Height;
                }
            }
            else
            {
                if (progressBar1.Visible)
                {
                    progressBar1.Visible = false;
                    Height -= progressBar1.Height;
                }
            }
            contextMenuStripNicon.Enabled = dolock;
            if (!dolock)
            {
                if (_countries.Count == 0)
                    buttonConnect.Enabled = dolock;
            }
            else
            {
                buttonConnect.Enabled = dolock;
            }
            buttonActivationCode.Enabled = dolock;
            buttonRefresh.Enabled = dolock;
            menuStrip1.Enabled = dolock;
        }

        /// <summary>
        /// Starts the 100 ms Timer_Tick poll and hides the tab headers. It loads settings, falling
        /// back to defaults if they cannot be read, fills the controls and sets Disconnected when a
        /// code exists. It then starts DoInit on a thread and runs HasTime and AutoConnect right
        /// away, without waiting for the thread.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            init = false;
            Timer timer = new Timer();
            timer.Tick += Timer_Tick;
            timer.Interval = 100;
            timer.Start();
            HideTabControlHeaders();
            try
            {
                _settings.Load();
            }
            catch (Exception ex)
            {
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + Resources.MainForm_MainForm_Ошибка_при_открытии_файлов_настроек_);
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ex);
                _settings = new Settings();
            }
            LoadSettingsToControls();
            if (!string.IsNullOrEmpty(_settings.Code))
            {
                ChangeState(State.Disconnected);
            }
            SetNIcon();
            
            // The progress bar starts hidden, so its height is taken off the designer size.
            Height -= progressBar1.Height;
            pictureBox1.BackColor = Color.FromArgb(53, 63, 79);

            Thread thread = new Thread(DoInit);
            init = false;
            thread.Start();
            HasTime();
            AutoConnect();
        }

        /// <summary>
        /// Client for API calls with a 10-second limit on each request.
        /// </summary>
        public class WebClientWithTimeout : MyWebClient
        {
            protected override WebRequest GetWebRequest(Uri address)
            {
                WebRequest w = base.GetWebRequest(address);
                w.Timeout = 10000;
                return w;
            }
        }

        /// <summary>
        /// Shorter 3-second limit, used only by GetPromo so a dead server does not delay startup
        /// long.
        /// </summary>
        public class WebClientWithTimeout3 : MyWebClient
        {
            protected override WebRequest GetWebRequest(Uri address)
            {
                WebRequest w = base.GetWebRequest(address);
                w.Timeout = 3000;
                return w;
            }
        }
        /// <summary>
        /// Asks each server for the server-list version until one returns a positive number. A body
        /// like {"version":"7"} is split at ':' and stripped of quotes and the closing brace,
        /// giving 7. A body without ':' ends the method and leaves _errorMessage as it was. A
        /// version of 0 tries again without switching server. An exception switches server.
        /// </summary>
        private void CheckUpVersion()
        {
            MyWebClient client = new MyWebClient();
            int ii = 0;
            int upVer = 0;
            for (; ii < serverList.Count;)
            {
                ii++;
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Попытка получения серверов №" + ii);
                try
                {
                    string serversUrl =
                        apiUrl + OpenSslAes.Encrypt(_ukey) +
                        "&method=" + OpenSslAes.Encrypt("get") + "&type=" + OpenSslAes.Encrypt("version");
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "URL:" + serversUrl);
                    using (Stream stream = client.OpenRead(serversUrl))
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        string responce = reader.ReadToEnd();
                        Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Result:" + responce);
                        stream.Close();
                        reader.Close();
                        upVer = 0;
                        if (responce.Contains(':'))
                        {
                            responce = responce.Split(':')[1].Replace("\"", "").Replace("}", "");
                        }
                        else
                        {
                            return;
                        }
                        Int32.TryParse(responce, out upVer);
                        if (upVer > 0)
                        {
                            if (upVer > _settings.UpVersion)
                            {
                                _upversion = upVer;
                            }
                            _errorMessage = "";
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ex);
                    _errorMessage = ex.Message;
                    ChangeServer();
                }
            }
        }
        /// <summary>
        /// Asks whether to download newer configs; accepting starts RequestFiles and returns true
        /// so the caller saves the new version.
        /// </summary>
        private bool AskUpdate()
        {
            Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Спрашиваем обновление");
            AskForm form = new AskForm();
            if (form.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }
            else
            {
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Обновляем");
                SetWait();
                RequestFiles();
                UpdateCountries();
                return true;
            }
        }
        /// <summary>
        /// Set by DoInit on every exit path; Timer_Tick and runActivation wait for it before
        /// acting.
        /// </summary>
        private bool init = false;
        /// <summary>
        /// Runs once at startup on a thread. It fetches the promo, the full server list, the
        /// license state for the stored code and the server-list version, stopping at the first
        /// step that leaves an error. Every return and the catch set init, so the threads waiting
        /// on it always continue. Without a stored code it stops after the country list.
        /// </summary>
        private void DoInit()
        {
            try
            {

                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Начало инициализации");
                _errorMessage = "";
                _promo = GetPromo();
                if (!string.IsNullOrEmpty(_errorMessage))
                {
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Ошибка промо при инициализации:"+_errorMessage);
                    init = true;
                    return;
                }
                GetAllCountries();
                if (!string.IsNullOrEmpty(_errorMessage))
                {
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Ошибка получения стран при инициализации:" + _errorMessage);
                    init = true;
                    return;
                }
                if (string.IsNullOrEmpty(_settings.Code))
                {
                    init = true;
                    return;
                }
                _activationErrorMessage = "";
                // Passes true so the stored code is rechecked without being replaced by the text
                // box contents.
                bool licenseActive = IsLicenseActive(true);
                if (!string.IsNullOrEmpty(_activationErrorMessage))
                {
                    _errorMessage = _activationErrorMessage;
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Ошибка проверки активации при инициализации:" + _errorMessage);
                    _activationErrorMessage = "";
                    init = true;
                    return;
                }
                _errorMessage = "";

                CheckUpVersion();
                if (!string.IsNullOrEmpty(_errorMessage))
                {
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Ошибка проверки версии при инициализации:" + _errorMessage);
                    init = true;
                    return;
                }
                init = true;
            }
            catch (Exception ex)
            {
                init = true;
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ex);
                _errorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Gets a new API host and puts it first in serverList, saving it as ServerIp. A Tor result
        /// replaces the previously saved host. Without one, the user enters an address, and the old
        /// saved one is removed only when the list has more than two entries. Returns false only
        /// when the user cancels.
        /// </summary>
        private bool AddServer()
        {
            string server = RunTor();
            if (string.IsNullOrEmpty(server))
            {
                IpForm ipform = new IpForm();
                ipform.TopMost = true;
                DialogResult result = ipform.ShowDialog();
                ipform.Activate();
                if (result == DialogResult.Cancel)
                {
                    Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Не добавляем сервер");
                    return false;
                }
                if ((serverList.Count > 2) && (!string.IsNullOrEmpty(_settings.ServerIp)))
                {
                    serverList.Remove(_settings.ServerIp);
                }
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + "Добавляем сервер:" + ipform.Ip);
                serverList.Insert(0, ipform.Ip);
                // The index is set to 2 after the insert, so the next request goes to that
                // position rather than to the new entry.
                _currentServerIndex = 2;
                _settings.ServerIp = ipform.Ip;
                _settings.Save();
                return true;
            }
            else
            {
                serverList.Remove(_settings.ServerIp);
                serverList.Insert(0, server);
                _settings.ServerIp = server;
                _settings.Save();
                return true;
            }
        }

        /// <summary>
        /// Polls every 100 ms until DoInit sets init, then stops itself. If DoInit left an error,
        /// it only clears the message. Otherwise it offers an update for a newer version, rebuilds
        /// the list, starts the license timer and shows the promo when the main page is visible.
        /// Any exception is shown and closes the form.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (!init)
                return;
            Timer temp = sender as Timer;
            try
            {
                if (!string.IsNullOrEmpty(_errorMessage))
                {
                    temp.Stop();
                    _errorMessage = "";
                    return;
                }
                temp.Stop();
                if (_upversion > _settings.UpVersion)
                {
                    if (AskUpdate())
                    {
                        _settings.UpVersion = _upversion;
                        _settings.Save();
                    }
                }
                UpdateCountries();
                timerLicense.Start();
                ShowPromo(tabControl1.SelectedIndex == 0);
            }
            catch (Exception ex)
            {
                temp.Stop();
                Console.WriteLine(DateTime.Now.ToString("h:mm:ss tt") + ex);
                MessageBox.Show(ex.Message);
                Close();
            }
        }

        /// <summary>
        /// Display text and name of the placeholder nodes; Connect and RandomSelect compare against
        /// it to resolve a real server.
        /// </summary>
        private string _autoselect = "Autoselect";
        private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        /// <summary>
        /// The custom DNS box is editable only while its radio button is selected.
        /// </summary>
        private void rbMyDns_CheckedChanged(object sender, EventArgs e)
        {
            cueTextBoxDns.Enabled = radioButtonDNSEnabled.Checked;
        }

        private void promoBox1_Load(object sender, EventArgs e)
        {

        }

        private void label4_Click(object sender, EventArgs e)
        {

        }

        private void contextMenuStripNicon_Opening(object sender, CancelEventArgs e)
        {

        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes designer components along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The tray menu receives exactly five fixed items, a separator and four
        /// commands, which ShowCountries relies on when placing the Doublevpn group at Count - 5.
        /// Timer intervals set here are 500 ms for activation and run polling, 15 minutes for the
        /// license timer and one second for the status clock.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItemMain = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemActivation = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSite = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemClose = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemPay = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSupport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPageOptions = new System.Windows.Forms.TabPage();
            this.tabControlOptions = new System.Windows.Forms.TabControl();
            this.tabPageMainOptions = new System.Windows.Forms.TabPage();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.radioButtonUdp = new System.Windows.Forms.RadioButton();
            this.radioButtonTcp = new System.Windows.Forms.RadioButton();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.labelLastUpdate = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.checkBoxHide = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoconnect = new System.Windows.Forms.CheckBox();
            this.checkBoxAutorun = new System.Windows.Forms.CheckBox();
            this.tabPageAdditionallOptions = new System.Windows.Forms.TabPage();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBoxBlockIpv6Leak = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxHideUseVpn = new System.Windows.Forms.CheckBox();
            this.radioButtonEncryptDnsQueries = new System.Windows.Forms.RadioButton();
            this.radioButtonDNSEnabled = new System.Windows.Forms.RadioButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.tabPageActivation = new System.Windows.Forms.TabPage();
            this.buttonBack = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.buttonBuyCode = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonSendCode = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonEditActivation = new System.Windows.Forms.Button();
            this.labelActive2 = new System.Windows.Forms.Label();
            this.buttonActivationCode = new System.Windows.Forms.Button();
            this.tabPageMain = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBoxLicense = new System.Windows.Forms.GroupBox();
            this.buttonActiveMain = new System.Windows.Forms.Button();
            this.labelActive = new System.Windows.Forms.Label();
            this.groupBoxCountry = new System.Windows.Forms.GroupBox();
            this.treeViewCountries = new System.Windows.Forms.TreeView();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.timerActivate = new System.Windows.Forms.Timer(this.components);
            this.timerRun = new System.Windows.Forms.Timer(this.components);
            this.timerLicense = new System.Windows.Forms.Timer(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStripNicon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.главноеМенюToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.настройкиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.активацияToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.выходToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.timerShow = new System.Windows.Forms.Timer(this.components);
            this.promoBox1 = new PromoBox();
            this.textBoxActivationCode = new CueTextBox();
            this.cueTextBoxDns = new CueTextBox();
            this.menuStrip1.SuspendLayout();
            this.tabPageOptions.SuspendLayout();
            this.tabControlOptions.SuspendLayout();
            this.tabPageMainOptions.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tabPageAdditionallOptions.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabPageActivation.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPageMain.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBoxLicense.SuspendLayout();
            this.groupBoxCountry.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.contextMenuStripNicon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemMain,
            this.toolStripMenuItemPay,
            this.toolStripMenuItemHelp});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(8, 2, 0, 2);
            this.menuStrip1.Size = new System.Drawing.Size(333, 28);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.menuStrip1_ItemClicked);
            // 
            // toolStripMenuItemMain
            // 
            this.toolStripMenuItemMain.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemOptions,
            this.ToolStripMenuItemActivation,
            this.toolStripMenuItemSite,
            this.toolStripMenuItemClose});
            this.toolStripMenuItemMain.Name = "toolStripMenuItemMain";
            this.toolStripMenuItemMain.Size = new System.Drawing.Size(107, 24);
            this.toolStripMenuItemMain.Text = "VPN Monster";
            // 
            // toolStripMenuItemOptions
            // 
            this.toolStripMenuItemOptions.Name = "toolStripMenuItemOptions";
            this.toolStripMenuItemOptions.Size = new System.Drawing.Size(159, 26);
            this.toolStripMenuItemOptions.Text = "Настройки";
            this.toolStripMenuItemOptions.Click += new System.EventHandler(this.toolStripMenuItemOptions_Click);
            // 
            // ToolStripMenuItemActivation
            // 
            this.ToolStripMenuItemActivation.Name = "ToolStripMenuItemActivation";
            this.ToolStripMenuItemActivation.Size = new System.Drawing.Size(159, 26);
            this.ToolStripMenuItemActivation.Text = "Активация";
            this.ToolStripMenuItemActivation.Click += new System.EventHandler(this.ToolStripMenuItemActivation_Click);
            // 
            // toolStripMenuItemSite
            // 
            this.toolStripMenuItemSite.Name = "toolStripMenuItemSite";
            this.toolStripMenuItemSite.Size = new System.Drawing.Size(159, 26);
            this.toolStripMenuItemSite.Text = "На сайт";
            this.toolStripMenuItemSite.Click += new System.EventHandler(this.toolStripMenuItemSite_Click);
            // 
            // toolStripMenuItemClose
            // 
            this.toolStripMenuItemClose.Name = "toolStripMenuItemClose";
            this.toolStripMenuItemClose.Size = new System.Drawing.Size(159, 26);
            this.toolStripMenuItemClose.Text = "Выход";
            this.toolStripMenuItemClose.Click += new System.EventHandler(this.toolStripMenuItemClose_Click);
            // 
            // toolStripMenuItemPay
            // 
            this.toolStripMenuItemPay.Name = "toolStripMenuItemPay";
            this.toolStripMenuItemPay.Size = new System.Drawing.Size(71, 24);
            this.toolStripMenuItemPay.Text = "Оплата";
            this.toolStripMenuItemPay.Click += new System.EventHandler(this.toolStripMenuItemPay_Click);
            // 
            // toolStripMenuItemHelp
            // 
            this.toolStripMenuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemSupport,
            this.toolStripMenuItemAbout});
            this.toolStripMenuItemHelp.Name = "toolStripMenuItemHelp";
            this.toolStripMenuItemHelp.Size = new System.Drawing.Size(81, 24);
            this.toolStripMenuItemHelp.Text = "Помощь";
            // 
            // toolStripMenuItemSupport
            // 
            this.toolStripMenuItemSupport.Name = "toolStripMenuItemSupport";
            this.toolStripMenuItemSupport.Size = new System.Drawing.Size(179, 26);
            this.toolStripMenuItemSupport.Text = "Поддержка";
            this.toolStripMenuItemSupport.Click += new System.EventHandler(this.toolStripMenuItemSupport_Click);
            // 
            // toolStripMenuItemAbout
            // 
            this.toolStripMenuItemAbout.Name = "toolStripMenuItemAbout";
            this.toolStripMenuItemAbout.Size = new System.Drawing.Size(179, 26);
            this.toolStripMenuItemAbout.Text = "О программе";
            this.toolStripMenuItemAbout.Click += new System.EventHandler(this.toolStripMenuItemAbout_Click);
            // 
            // tabPageOptions
            // 
            this.tabPageOptions.Controls.Add(this.tabControlOptions);
            this.tabPageOptions.Controls.Add(this.panel2);
            this.tabPageOptions.Location = new System.Drawing.Point(4, 28);
            this.tabPageOptions.Margin = new System.Windows.Forms.Padding(4);
            this.tabPageOptions.Name = "tabPageOptions";
            this.tabPageOptions.Padding = new System.Windows.Forms.Padding(4);
            this.tabPageOptions.Size = new System.Drawing.Size(325, 483);
            this.tabPageOptions.TabIndex = 2;
            this.tabPageOptions.Text = "tabPage1";
            this.tabPageOptions.UseVisualStyleBackColor = true;
            // 
            // tabControlOptions
            // 
            this.tabControlOptions.Controls.Add(this.tabPageMainOptions);
            this.tabControlOptions.Controls.Add(this.tabPageAdditionallOptions);
            this.tabControlOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlOptions.Location = new System.Drawing.Point(4, 4);
            this.tabControlOptions.Margin = new System.Windows.Forms.Padding(4);
            this.tabControlOptions.Name = "tabControlOptions";
            this.tabControlOptions.SelectedIndex = 0;
            this.tabControlOptions.Size = new System.Drawing.Size(317, 422);
            this.tabControlOptions.TabIndex = 5;
            // 
            // tabPageMainOptions
            // 
            this.tabPageMainOptions.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageMainOptions.Controls.Add(this.groupBox5);
            this.tabPageMainOptions.Controls.Add(this.groupBox6);
            this.tabPageMainOptions.Controls.Add(this.groupBox4);
            this.tabPageMainOptions.Location = new System.Drawing.Point(4, 25);
            this.tabPageMainOptions.Margin = new System.Windows.Forms.Padding(4);
            this.tabPageMainOptions.Name = "tabPageMainOptions";
            this.tabPageMainOptions.Padding = new System.Windows.Forms.Padding(4);
            this.tabPageMainOptions.Size = new System.Drawing.Size(309, 393);
            this.tabPageMainOptions.TabIndex = 0;
            this.tabPageMainOptions.Text = "Основные";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.radioButtonUdp);
            this.groupBox5.Controls.Add(this.radioButtonTcp);
            this.groupBox5.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox5.Location = new System.Drawing.Point(4, 107);
            this.groupBox5.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox5.Size = new System.Drawing.Size(301, 80);
            this.groupBox5.TabIndex = 3;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Протокол подключения";
            // 
            // radioButtonUdp
            // 
            this.radioButtonUdp.AutoSize = true;
            this.radioButtonUdp.Location = new System.Drawing.Point(21, 52);
            this.radioButtonUdp.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonUdp.Name = "radioButtonUdp";
            this.radioButtonUdp.Size = new System.Drawing.Size(130, 21);
            this.radioButtonUdp.TabIndex = 1;
            this.radioButtonUdp.TabStop = true;
            this.radioButtonUdp.Text = "UDP - скорость";
            this.radioButtonUdp.UseVisualStyleBackColor = true;
            // 
            // radioButtonTcp
            // 
            this.radioButtonTcp.AutoSize = true;
            this.radioButtonTcp.Location = new System.Drawing.Point(21, 23);
            this.radioButtonTcp.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonTcp.Name = "radioButtonTcp";
            this.radioButtonTcp.Size = new System.Drawing.Size(168, 21);
            this.radioButtonTcp.TabIndex = 0;
            this.radioButtonTcp.TabStop = true;
            this.radioButtonTcp.Text = "TCP - совместимость";
            this.radioButtonTcp.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.label1);
            this.groupBox6.Controls.Add(this.buttonRefresh);
            this.groupBox6.Controls.Add(this.labelLastUpdate);
            this.groupBox6.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox6.Location = new System.Drawing.Point(4, 283);
            this.groupBox6.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox6.Size = new System.Drawing.Size(301, 106);
            this.groupBox6.TabIndex = 4;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Обновление серверов";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 25);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 41);
            this.label1.TabIndex = 2;
            this.label1.Text = "Последнее обновление:";
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new System.Drawing.Point(179, 30);
            this.buttonRefresh.Margin = new System.Windows.Forms.Padding(4);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(100, 47);
            this.buttonRefresh.TabIndex = 1;
            this.buttonRefresh.Text = "ОБНОВИТЬ";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // labelLastUpdate
            // 
            this.labelLastUpdate.AutoSize = true;
            this.labelLastUpdate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelLastUpdate.Location = new System.Drawing.Point(8, 65);
            this.labelLastUpdate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelLastUpdate.Name = "labelLastUpdate";
            this.labelLastUpdate.Size = new System.Drawing.Size(92, 17);
            this.labelLastUpdate.TabIndex = 0;
            this.labelLastUpdate.Text = "                     ";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.checkBoxHide);
            this.groupBox4.Controls.Add(this.checkBoxAutoconnect);
            this.groupBox4.Controls.Add(this.checkBoxAutorun);
            this.groupBox4.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox4.Location = new System.Drawing.Point(4, 4);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox4.Size = new System.Drawing.Size(301, 103);
            this.groupBox4.TabIndex = 2;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Автозапуск программы";
            // 
            // checkBoxHide
            // 
            this.checkBoxHide.AutoSize = true;
            this.checkBoxHide.Location = new System.Drawing.Point(21, 80);
            this.checkBoxHide.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxHide.Name = "checkBoxHide";
            this.checkBoxHide.Size = new System.Drawing.Size(234, 21);
            this.checkBoxHide.TabIndex = 2;
            this.checkBoxHide.Text = "Скрыть окно при подключении";
            this.checkBoxHide.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoconnect
            // 
            this.checkBoxAutoconnect.AutoSize = true;
            this.checkBoxAutoconnect.Location = new System.Drawing.Point(21, 52);
            this.checkBoxAutoconnect.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxAutoconnect.Name = "checkBoxAutoconnect";
            this.checkBoxAutoconnect.Size = new System.Drawing.Size(234, 21);
            this.checkBoxAutoconnect.TabIndex = 1;
            this.checkBoxAutoconnect.Text = "Автоподключение при запуске";
            this.checkBoxAutoconnect.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutorun
            // 
            this.checkBoxAutorun.AutoSize = true;
            this.checkBoxAutorun.Location = new System.Drawing.Point(21, 23);
            this.checkBoxAutorun.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxAutorun.Name = "checkBoxAutorun";
            this.checkBoxAutorun.Size = new System.Drawing.Size(227, 21);
            this.checkBoxAutorun.TabIndex = 0;
            this.checkBoxAutorun.Text = "Стартовать вместе с Windows";
            this.checkBoxAutorun.UseVisualStyleBackColor = true;
            // 
            // tabPageAdditionallOptions
            // 
            this.tabPageAdditionallOptions.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageAdditionallOptions.Controls.Add(this.label3);
            this.tabPageAdditionallOptions.Controls.Add(this.checkBoxBlockIpv6Leak);
            this.tabPageAdditionallOptions.Controls.Add(this.label2);
            this.tabPageAdditionallOptions.Controls.Add(this.checkBoxHideUseVpn);
            this.tabPageAdditionallOptions.Controls.Add(this.radioButtonEncryptDnsQueries);
            this.tabPageAdditionallOptions.Controls.Add(this.radioButtonDNSEnabled);
            this.tabPageAdditionallOptions.Controls.Add(this.cueTextBoxDns);
            this.tabPageAdditionallOptions.Location = new System.Drawing.Point(4, 25);
            this.tabPageAdditionallOptions.Margin = new System.Windows.Forms.Padding(4);
            this.tabPageAdditionallOptions.Name = "tabPageAdditionallOptions";
            this.tabPageAdditionallOptions.Padding = new System.Windows.Forms.Padding(4);
            this.tabPageAdditionallOptions.Size = new System.Drawing.Size(309, 393);
            this.tabPageAdditionallOptions.TabIndex = 1;
            this.tabPageAdditionallOptions.Text = "Дополнительно";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(43, 191);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(179, 17);
            this.label3.TabIndex = 7;
            this.label3.Text = "(требуется перезагрузка)";
            // 
            // checkBoxBlockIpv6Leak
            // 
            this.checkBoxBlockIpv6Leak.AutoSize = true;
            this.checkBoxBlockIpv6Leak.Location = new System.Drawing.Point(21, 172);
            this.checkBoxBlockIpv6Leak.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxBlockIpv6Leak.Name = "checkBoxBlockIpv6Leak";
            this.checkBoxBlockIpv6Leak.Size = new System.Drawing.Size(194, 21);
            this.checkBoxBlockIpv6Leak.TabIndex = 6;
            this.checkBoxBlockIpv6Leak.Text = "Блокировать утечку IPv6";
            this.checkBoxBlockIpv6Leak.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(43, 146);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(114, 17);
            this.label2.TabIndex = 5;
            this.label2.Text = "(ниже скорость)";
            // 
            // checkBoxHideUseVpn
            // 
            this.checkBoxHideUseVpn.AutoSize = true;
            this.checkBoxHideUseVpn.Location = new System.Drawing.Point(21, 127);
            this.checkBoxHideUseVpn.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxHideUseVpn.Name = "checkBoxHideUseVpn";
            this.checkBoxHideUseVpn.Size = new System.Drawing.Size(229, 21);
            this.checkBoxHideUseVpn.TabIndex = 4;
            this.checkBoxHideUseVpn.Text = "Скрывать использование VPN";
            this.checkBoxHideUseVpn.UseVisualStyleBackColor = true;
            // 
            // radioButtonEncryptDnsQueries
            // 
            this.radioButtonEncryptDnsQueries.AutoSize = true;
            this.radioButtonEncryptDnsQueries.Location = new System.Drawing.Point(21, 18);
            this.radioButtonEncryptDnsQueries.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonEncryptDnsQueries.Name = "radioButtonEncryptDnsQueries";
            this.radioButtonEncryptDnsQueries.Size = new System.Drawing.Size(197, 21);
            this.radioButtonEncryptDnsQueries.TabIndex = 3;
            this.radioButtonEncryptDnsQueries.TabStop = true;
            this.radioButtonEncryptDnsQueries.Text = "Шифровать DNS запросы";
            this.radioButtonEncryptDnsQueries.UseVisualStyleBackColor = true;
            // 
            // radioButtonDNSEnabled
            // 
            this.radioButtonDNSEnabled.AutoSize = true;
            this.radioButtonDNSEnabled.Location = new System.Drawing.Point(21, 55);
            this.radioButtonDNSEnabled.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonDNSEnabled.Name = "radioButtonDNSEnabled";
            this.radioButtonDNSEnabled.Size = new System.Drawing.Size(94, 21);
            this.radioButtonDNSEnabled.TabIndex = 2;
            this.radioButtonDNSEnabled.TabStop = true;
            this.radioButtonDNSEnabled.Text = "Свой DNS";
            this.radioButtonDNSEnabled.UseVisualStyleBackColor = true;
            this.radioButtonDNSEnabled.CheckedChanged += new System.EventHandler(this.rbMyDns_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.buttonCancel);
            this.panel2.Controls.Add(this.buttonOk);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(4, 426);
            this.panel2.Margin = new System.Windows.Forms.Padding(4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(317, 53);
            this.panel2.TabIndex = 5;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(42, 4);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(96, 46);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "ОТМЕНА";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Location = new System.Drawing.Point(182, 4);
            this.buttonOk.Margin = new System.Windows.Forms.Padding(4);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(96, 46);
            this.buttonOk.TabIndex = 0;
            this.buttonOk.Text = "ОК";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // tabPageActivation
            // 
            this.tabPageActivation.Controls.Add(this.buttonBack);
            this.tabPageActivation.Controls.Add(this.groupBox3);
            this.tabPageActivation.Controls.Add(this.groupBox2);
            this.tabPageActivation.Controls.Add(this.groupBox1);
            this.tabPageActivation.Location = new System.Drawing.Point(4, 28);
            this.tabPageActivation.Margin = new System.Windows.Forms.Padding(4);
            this.tabPageActivation.Name = "tabPageActivation";
            this.tabPageActivation.Padding = new System.Windows.Forms.Padding(4);
            this.tabPageActivation.Size = new System.Drawing.Size(325, 483);
            this.tabPageActivation.TabIndex = 1;
            this.tabPageActivation.Text = "tabPage2";
            this.tabPageActivation.UseVisualStyleBackColor = true;
            // 
            // buttonBack
            // 
            this.buttonBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonBack.Location = new System.Drawing.Point(11, 422);
            this.buttonBack.Margin = new System.Windows.Forms.Padding(4);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new System.Drawing.Size(109, 30);
            this.buttonBack.TabIndex = 3;
            this.buttonBack.Text = "НАЗАД";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.buttonBuyCode);
            this.groupBox3.Location = new System.Drawing.Point(11, 330);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox3.Size = new System.Drawing.Size(297, 89);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Покупка лицензии";
            // 
            // buttonBuyCode
            // 
            this.buttonBuyCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBuyCode.Location = new System.Drawing.Point(12, 38);
            this.buttonBuyCode.Margin = new System.Windows.Forms.Padding(4);
            this.buttonBuyCode.Name = "buttonBuyCode";
            this.buttonBuyCode.Size = new System.Drawing.Size(272, 39);
            this.buttonBuyCode.TabIndex = 3;
            this.buttonBuyCode.Text = "КУПИТЬ КОД АКТИВАЦИИ";
            this.buttonBuyCode.UseVisualStyleBackColor = true;
            this.buttonBuyCode.Click += new System.EventHandler(this.buttonBuyCode_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.buttonSendCode);
            this.groupBox2.Location = new System.Drawing.Point(11, 142);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox2.Size = new System.Drawing.Size(297, 170);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Пробный период";
            // 
            // buttonSendCode
            // 
            this.buttonSendCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSendCode.Location = new System.Drawing.Point(12, 32);
            this.buttonSendCode.Margin = new System.Windows.Forms.Padding(4);
            this.buttonSendCode.Name = "buttonSendCode";
            this.buttonSendCode.Size = new System.Drawing.Size(272, 58);
            this.buttonSendCode.TabIndex = 2;
            this.buttonSendCode.Text = "ПОЛУЧИТЬ ПРОБНЫЙ КОД";
            this.buttonSendCode.UseVisualStyleBackColor = true;
            this.buttonSendCode.Click += new System.EventHandler(this.buttonSendCode_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.buttonEditActivation);
            this.groupBox1.Controls.Add(this.labelActive2);
            this.groupBox1.Controls.Add(this.buttonActivationCode);
            this.groupBox1.Controls.Add(this.textBoxActivationCode);
            this.groupBox1.Location = new System.Drawing.Point(11, 7);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(299, 129);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Активация программы";
            // 
            // buttonEditActivation
            // 
            this.buttonEditActivation.Location = new System.Drawing.Point(237, 80);
            this.buttonEditActivation.Margin = new System.Windows.Forms.Padding(4);
            this.buttonEditActivation.Name = "buttonEditActivation";
            this.buttonEditActivation.Size = new System.Drawing.Size(47, 25);
            this.buttonEditActivation.TabIndex = 6;
            this.buttonEditActivation.Text = "...";
            this.buttonEditActivation.UseVisualStyleBackColor = true;
            this.buttonEditActivation.Visible = false;
            this.buttonEditActivation.Click += new System.EventHandler(this.buttonEditActivation_Click);
            // 
            // labelActive2
            // 
            this.labelActive2.AutoSize = true;
            this.labelActive2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelActive2.Location = new System.Drawing.Point(8, 85);
            this.labelActive2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelActive2.Name = "labelActive2";
            this.labelActive2.Size = new System.Drawing.Size(70, 16);
            this.labelActive2.TabIndex = 5;
            this.labelActive2.Text = "Осталось";
            this.labelActive2.Visible = false;
            // 
            // buttonActivationCode
            // 
            this.buttonActivationCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonActivationCode.Location = new System.Drawing.Point(12, 78);
            this.buttonActivationCode.Margin = new System.Windows.Forms.Padding(4);
            this.buttonActivationCode.Name = "buttonActivationCode";
            this.buttonActivationCode.Size = new System.Drawing.Size(272, 39);
            this.buttonActivationCode.TabIndex = 1;
            this.buttonActivationCode.Text = "ПРИМЕНИТЬ";
            this.buttonActivationCode.UseVisualStyleBackColor = true;
            this.buttonActivationCode.Click += new System.EventHandler(this.buttonActivationCode_Click);
            // 
            // tabPageMain
            // 
            this.tabPageMain.Controls.Add(this.panel1);
            this.tabPageMain.Controls.Add(this.promoBox1);
            this.tabPageMain.Location = new System.Drawing.Point(4, 28);
            this.tabPageMain.Margin = new System.Windows.Forms.Padding(0);
            this.tabPageMain.Name = "tabPageMain";
            this.tabPageMain.Size = new System.Drawing.Size(325, 483);
            this.tabPageMain.TabIndex = 0;
            this.tabPageMain.Text = "tabPage1";
            this.tabPageMain.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBoxLicense);
            this.panel1.Controls.Add(this.groupBoxCountry);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(325, 421);
            this.panel1.TabIndex = 2;
            // 
            // groupBoxLicense
            // 
            this.groupBoxLicense.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxLicense.Controls.Add(this.buttonActiveMain);
            this.groupBoxLicense.Controls.Add(this.labelActive);
            this.groupBoxLicense.Location = new System.Drawing.Point(15, 358);
            this.groupBoxLicense.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxLicense.Name = "groupBoxLicense";
            this.groupBoxLicense.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxLicense.Size = new System.Drawing.Size(294, 58);
            this.groupBoxLicense.TabIndex = 1;
            this.groupBoxLicense.TabStop = false;
            this.groupBoxLicense.Text = "Информация о лицензии";
            // 
            // buttonActiveMain
            // 
            this.buttonActiveMain.Location = new System.Drawing.Point(237, 25);
            this.buttonActiveMain.Margin = new System.Windows.Forms.Padding(4);
            this.buttonActiveMain.Name = "buttonActiveMain";
            this.buttonActiveMain.Size = new System.Drawing.Size(47, 25);
            this.buttonActiveMain.TabIndex = 7;
            this.buttonActiveMain.Text = "...";
            this.buttonActiveMain.UseVisualStyleBackColor = true;
            this.buttonActiveMain.Visible = false;
            this.buttonActiveMain.Click += new System.EventHandler(this.buttonActiveMain_Click);
            // 
            // labelActive
            // 
            this.labelActive.AutoSize = true;
            this.labelActive.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelActive.Location = new System.Drawing.Point(8, 30);
            this.labelActive.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelActive.Name = "labelActive";
            this.labelActive.Size = new System.Drawing.Size(198, 16);
            this.labelActive.TabIndex = 0;
            this.labelActive.Text = "Программа не активирована";
            // 
            // groupBoxCountry
            // 
            this.groupBoxCountry.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxCountry.Controls.Add(this.treeViewCountries);
            this.groupBoxCountry.Controls.Add(this.buttonConnect);
            this.groupBoxCountry.Location = new System.Drawing.Point(15, 73);
            this.groupBoxCountry.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxCountry.Name = "groupBoxCountry";
            this.groupBoxCountry.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxCountry.Size = new System.Drawing.Size(294, 281);
            this.groupBoxCountry.TabIndex = 0;
            this.groupBoxCountry.TabStop = false;
            this.groupBoxCountry.Text = "Страна подключения";
            // 
            // treeViewCountries
            // 
            this.treeViewCountries.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewCountries.Location = new System.Drawing.Point(12, 23);
            this.treeViewCountries.Margin = new System.Windows.Forms.Padding(4);
            this.treeViewCountries.Name = "treeViewCountries";
            this.treeViewCountries.Size = new System.Drawing.Size(273, 181);
            this.treeViewCountries.TabIndex = 2;
            this.treeViewCountries.DoubleClick += new System.EventHandler(this.treeViewCountries_DoubleClick);
            // 
            // buttonConnect
            // 
            this.buttonConnect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonConnect.Location = new System.Drawing.Point(8, 213);
            this.buttonConnect.Margin = new System.Windows.Forms.Padding(4);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(278, 52);
            this.buttonConnect.TabIndex = 1;
            this.buttonConnect.Text = "АКТИВИРОВАТЬ";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControl1.Controls.Add(this.tabPageMain);
            this.tabControl1.Controls.Add(this.tabPageActivation);
            this.tabControl1.Controls.Add(this.tabPageOptions);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 28);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Padding = new System.Drawing.Point(0, 0);
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(333, 515);
            this.tabControl1.TabIndex = 0;
            // 
            // timerActivate
            // 
            this.timerActivate.Interval = 500;
            this.timerActivate.Tick += new System.EventHandler(this.timerActivate_Tick);
            // 
            // timerRun
            // 
            this.timerRun.Interval = 500;
            this.timerRun.Tick += new System.EventHandler(this.timerRun_Tick);
            // 
            // timerLicense
            // 
            this.timerLicense.Interval = 900000;
            this.timerLicense.Tick += new System.EventHandler(this.timerLicense_Tick);
            // 
            // contextMenuStripNicon
            // 
            this.contextMenuStripNicon.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripNicon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.главноеМенюToolStripMenuItem,
            this.настройкиToolStripMenuItem,
            this.активацияToolStripMenuItem,
            this.выходToolStripMenuItem});
            this.contextMenuStripNicon.Name = "contextMenuStripNicon";
            this.contextMenuStripNicon.Size = new System.Drawing.Size(180, 134);
            this.contextMenuStripNicon.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripNicon_Opening);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(176, 6);
            // 
            // главноеМенюToolStripMenuItem
            // 
            this.главноеМенюToolStripMenuItem.Name = "главноеМенюToolStripMenuItem";
            this.главноеМенюToolStripMenuItem.Size = new System.Drawing.Size(179, 24);
            this.главноеМенюToolStripMenuItem.Text = "Главное меню";
            this.главноеМенюToolStripMenuItem.Click += new System.EventHandler(this.главноеМенюToolStripMenuItem_Click);
            // 
            // настройкиToolStripMenuItem
            // 
            this.настройкиToolStripMenuItem.Name = "настройкиToolStripMenuItem";
            this.настройкиToolStripMenuItem.Size = new System.Drawing.Size(179, 24);
            this.настройкиToolStripMenuItem.Text = "Настройки";
            this.настройкиToolStripMenuItem.Click += new System.EventHandler(this.настройкиToolStripMenuItem_Click);
            // 
            // активацияToolStripMenuItem
            // 
            this.активацияToolStripMenuItem.Name = "активацияToolStripMenuItem";
            this.активацияToolStripMenuItem.Size = new System.Drawing.Size(179, 24);
            this.активацияToolStripMenuItem.Text = "Активация";
            this.активацияToolStripMenuItem.Click += new System.EventHandler(this.активацияToolStripMenuItem_Click);
            // 
            // выходToolStripMenuItem
            // 
            this.выходToolStripMenuItem.Name = "выходToolStripMenuItem";
            this.выходToolStripMenuItem.Size = new System.Drawing.Size(179, 24);
            this.выходToolStripMenuItem.Text = "Выход";
            this.выходToolStripMenuItem.Click += new System.EventHandler(this.выходToolStripMenuItem_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.pictureBox1.Image = global::RenteMex.Properties.Resources.logo;
            this.pictureBox1.Location = new System.Drawing.Point(0, 28);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Padding = new System.Windows.Forms.Padding(20, 11, 0, 0);
            this.pictureBox1.Size = new System.Drawing.Size(333, 69);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar1.Location = new System.Drawing.Point(0, 543);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(4);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(333, 28);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 4;
            this.progressBar1.Visible = false;
            // 
            // timerShow
            // 
            this.timerShow.Interval = 1000;
            this.timerShow.Tick += new System.EventHandler(this.timerShow_Tick);
            // 
            // promoBox1
            // 
            this.promoBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.promoBox1.Location = new System.Drawing.Point(0, 421);
            this.promoBox1.Margin = new System.Windows.Forms.Padding(5);
            this.promoBox1.Name = "promoBox1";
            this.promoBox1.Size = new System.Drawing.Size(325, 62);
            this.promoBox1.TabIndex = 7;
            // 
            // textBoxActivationCode
            // 
            this.textBoxActivationCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxActivationCode.Cue = "Введите код активации";
            this.textBoxActivationCode.Location = new System.Drawing.Point(12, 37);
            this.textBoxActivationCode.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxActivationCode.Name = "textBoxActivationCode";
            this.textBoxActivationCode.Size = new System.Drawing.Size(269, 22);
            this.textBoxActivationCode.TabIndex = 0;
            // 
            // cueTextBoxDns
            // 
            this.cueTextBoxDns.Cue = "Введите IP адрес DNS сервера";
            this.cueTextBoxDns.Location = new System.Drawing.Point(21, 84);
            this.cueTextBoxDns.Margin = new System.Windows.Forms.Padding(4);
            this.cueTextBoxDns.Name = "cueTextBoxDns";
            this.cueTextBoxDns.Size = new System.Drawing.Size(260, 22);
            this.cueTextBoxDns.TabIndex = 1;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(333, 571);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.progressBar1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(341, 494);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "VPN Monster";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabPageOptions.ResumeLayout(false);
            this.tabControlOptions.ResumeLayout(false);
            this.tabPageMainOptions.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.tabPageAdditionallOptions.ResumeLayout(false);
            this.tabPageAdditionallOptions.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.tabPageActivation.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPageMain.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.groupBoxLicense.ResumeLayout(false);
            this.groupBoxLicense.PerformLayout();
            this.groupBoxCountry.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.contextMenuStripNicon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemMain;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemPay;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHelp;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemOptions;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemActivation;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemClose;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSite;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAbout;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSupport;
        private System.Windows.Forms.TabPage tabPageOptions;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.Label labelLastUpdate;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.RadioButton radioButtonUdp;
        private System.Windows.Forms.RadioButton radioButtonTcp;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox checkBoxHide;
        private System.Windows.Forms.CheckBox checkBoxAutoconnect;
        private System.Windows.Forms.CheckBox checkBoxAutorun;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.TabPage tabPageActivation;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button buttonBuyCode;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button buttonSendCode;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonEditActivation;
        private System.Windows.Forms.Label labelActive2;
        private System.Windows.Forms.Button buttonActivationCode;
        private System.Windows.Forms.TabPage tabPageMain;
        private System.Windows.Forms.GroupBox groupBoxLicense;
        private System.Windows.Forms.Label labelActive;
        private System.Windows.Forms.GroupBox groupBoxCountry;
        private System.Windows.Forms.Button buttonConnect;
        /// <summary>
        /// Its headers are collapsed at load, so pages change only through SetPage.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.Timer timerActivate;
        /// <summary>
        /// Polled after Connect to pick up the flags RunVpn sets on its thread.
        /// </summary>
        private System.Windows.Forms.Timer timerRun;
        /// <summary>
        /// Rechecks the license every 15 minutes and counts ticks for the hourly promo refresh.
        /// </summary>
        private System.Windows.Forms.Timer timerLicense;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Button buttonActiveMain;
        /// <summary>
        /// Tray menu: generated country items are inserted at the top with a node Tag, and
        /// FillCountries removes only tagged items before each rebuild.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStripNicon;
        private System.Windows.Forms.ToolStripMenuItem выходToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem главноеМенюToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem настройкиToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem активацияToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private CueTextBox textBoxActivationCode;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Marquee bar shown during connecting, activation and downloads; each caller adds or
        /// removes its height from the form.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Promo area at the bottom of the main page, collapsed to zero height when ShowPromo
        /// decides it should be hidden.
        /// </summary>
        private PromoBox promoBox1;
        private System.Windows.Forms.TreeView treeViewCountries;
        private System.Windows.Forms.TabControl tabControlOptions;
        private System.Windows.Forms.TabPage tabPageMainOptions;
        private System.Windows.Forms.TabPage tabPageAdditionallOptions;
        private System.Windows.Forms.Panel panel2;
        private CueTextBox cueTextBoxDns;
        /// <summary>
        /// Drives the elapsed-time label once a connection is up.
        /// </summary>
        private System.Windows.Forms.Timer timerShow;
        private System.Windows.Forms.RadioButton radioButtonDNSEnabled;
        private System.Windows.Forms.RadioButton radioButtonEncryptDnsQueries;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBoxHideUseVpn;
        private System.Windows.Forms.CheckBox checkBoxBlockIpv6Leak;
        private System.Windows.Forms.Label label3;

        #endregion
    }

    /// <summary>
    /// Connection lifecycle driven by ChangeState; NotActivated applies until a license code is
    /// stored, then the state moves between Disconnected, Connecting and Connected.
    /// </summary>
    public enum State
    {
        NotActivated,
        Disconnected,
        Connecting,
        Connected
    }
}
