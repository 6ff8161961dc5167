/*
 * Holds the bindable state for finding and connecting modules: the network adapters that are up,
 * the module rows in ModulList, the saved manual addresses and the tab list. Discovery and
 * disconnect-all do part of their work on background tasks and post list changes back through the
 * WPF dispatcher. Connecting never talks to a module here. Each IpGridData row raises a CON or DIS
 * notice, and OnConnectionStatus answers it by marking the row and adding or removing a module
 * tab, so every row needs that handler attached before its commands are used. Tab 0 is the
 * overview tab created in the constructor; module tabs are added after it.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Collections.ObjectModel;
using WindGUIv4.VIEWS;
using System.Windows.Controls;
using System.ComponentModel;
using ClassWindNet;
using System.Linq;
using System.Windows.Input;
using Microsoft.Win32;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Threading;
using System.Text.RegularExpressions;
using WindGUIv4.UTILITIES;
using System.Collections.Generic;
using System.Globalization;

namespace WindladenGUI.LOGIC
{
    public class ConnectionManager: INotifyPropertyChanged
    {
        /// <summary>
        /// Construction time in ticks; log timestamps are the seconds elapsed since this value.
        /// </summary>
        private long ticks;
        
        /// <summary>
        /// Backing fields for the busy and connection-summary properties below; each setter raises
        /// PropertyChanged under the public property name.
        /// </summary>
        private bool _IsBusy = false;
        private bool _IsBusyDisconnect = false;
        private bool _IsBusyConnect = false;
        private bool _AtLeastOnConnected = false;
        private bool _AllConnected = false;

        /// <summary>
        /// InterfaceList is filled once at startup; discovery searches on the entry at IndexNumber.
        /// </summary>
        public NetAdapterBox _NetworkAdapter { get; set; }

        private ObservableCollection<IpGridData> _modulList;
        /// <summary>
        /// Backs IpAddressList, the saved manual addresses edited by the save and delete commands.
        /// </summary>
        private ObservableCollection<string> _ipList;
        private ObservableCollection<TabItem> _tabItemList;
        private ObservableCollection<LogEntry> _logger;

        private string _debugText;
        private string _IpSelected;
        private string _IpInputMask;
        private int _IpSelectedIndex;
        private ELANGUAGES _language;

        private bool _IsIpValid = false;


        public event PropertyChangedEventHandler PropertyChanged;

        public ELANGUAGES Language
        {
            get { return _language; }
            set { _language = value; OnPropertyChanged("Language"); }
        }

        public ICommand CmdLanguage { get; set; }
        public ICommand CommandConnectByManualIp { get; set; }
        public ICommand  CommandSaveIp { get; set; }
        public ICommand  CommandDeleteIp { get; set; }
        public ICommand  CommandDiscovery { get; set; }
        public ICommand  CommandOpenNetworkSettings { get; set; }
        public ICommand  CommandConnectAll { get; set; }
        public ICommand  CommandDisconnectAll { get; set; }
        public bool AllConnected
        {
            get => _AllConnected; set
            {
                _AllConnected = value;
                OnPropertyChanged("AllConnected");
            }
        }

        public bool AtLeastOneConnected
        {
            get => _AtLeastOnConnected; set
            {
                _AtLeastOnConnected = value;
                OnPropertyChanged("AtLeastOneConnected");
            }
        }

        public bool IsBusy { get => _IsBusy; set 
            {
                _IsBusy = value;
                OnPropertyChanged("IsBusy");
               }
           }

        public bool IsBusyDisconnect { get => _IsBusyDisconnect; set
              {
               _IsBusyDisconnect = value;
               OnPropertyChanged("IsBusyDisconnect");
              }
          }

        public bool IsBusyConnect { get => _IsBusyConnect; set
             {
                _IsBusyConnect = value;
                OnPropertyChanged("IsBusyConnect");
            }
        }

        /// <summary>
        /// Adds only interfaces whose status is Up, in the order GetAllNetworkInterfaces returns
        /// them. It runs once from the constructor, so adapters that come up later are not listed.
        /// </summary>
        private void FindNetworkAdapter()
        {
            foreach(NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                
                if(networkInterface.OperationalStatus == OperationalStatus.Up)
                {
                    _NetworkAdapter.InterfaceList.Add(networkInterface);
                }
            }

        }

        public ConnectionManager(string lang)
        {
            // Taken first so that log timestamps count from construction.
            ticks = DateTime.Now.Ticks;
            _NetworkAdapter = new NetAdapterBox();
            this.FindNetworkAdapter();
            _logger = new ObservableCollection<LogEntry>();
            _modulList = new ObservableCollection<IpGridData>();
            // Rows that enter the list without AddToList (the list import) get the same connect
            // and disconnect handler; removing it first keeps it single.
            _modulList.CollectionChanged += (sender, e) =>
            {
                foreach (IpGridData row in e.NewItems ?? new List<IpGridData>())
                {
                    row.CommandConnectionStatus -= OnConnectionStatus;
                    row.CommandConnectionStatus += OnConnectionStatus;
                }
            };
            _tabItemList = new ObservableCollection<TabItem>();
            _debugText = "";
            _IpInputMask = "";
            _AtLeastOnConnected = false;
            _IsBusy = false;
            _IsBusyConnect = false;
            _IsBusyDisconnect = false;
            _AllConnected = false;
            TabItem modulManager = new TabItem();
            // Must run before the header switch below, which reads Language.
            setLanguage(lang);
           
            switch(Language){
                case ELANGUAGES.E_GERMAN:
                    modulManager.Header = "Übersicht";
                    break;
                case ELANGUAGES.E_ENGLISH:
                    modulManager.Header = "Overview-Tab";
                    break;
                default:
                    modulManager.Header = "Übersicht";
                    break;
            }
            // The overview tab is added first, so it sits at index 0; discovery skips that index
            // when it disables tabs.
            modulManager.Content = new UC_ModulManager();
            modulManager.IsTabStop = false;
            this.TabItemList.Add(modulManager);
            _ipList = new ObservableCollection<string>();            
            _IpSelectedIndex = 0;
            // Commands are created last; until this call the command properties are null.
            InitCommands();
        }

        /// <summary>
        /// Sets both the UI culture and the formatting culture of the calling thread, then maps the
        /// name to Language. Only the exact strings de-DE and en choose a value, and everything
        /// else falls back to German. For example, en-US gives an English culture but German
        /// Language. An unknown culture name makes the CultureInfo constructor throw before
        /// Language is set.
        /// </summary>
        private void setLanguage(string lang)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(lang);

            switch (lang)
            {
                case "de-DE":
                    this.Language = ELANGUAGES.E_GERMAN;
                    break;
                case "en":
                    this.Language = ELANGUAGES.E_ENGLISH;
                    break;
                default:
                    this.Language = ELANGUAGES.E_GERMAN;
                    break;
            }
        }

        public string DebugText
        {
            get { return _debugText; }
            set { _debugText = value;
                OnPropertyChanged("DebugText");
            }
        }

        public ObservableCollection<LogEntry> Logger
        {
            set { _logger = value;
                OnPropertyChanged("Logger");
            }
            get { return _logger; }
        }

        public ObservableCollection<IpGridData> ModulList
        {
            set { _modulList = value;
                OnPropertyChanged("ModulList");
            }
            get { return _modulList; }
        }

        public ObservableCollection<string> IpAddressList
        {
            set { _ipList = value;
                OnPropertyChanged("IpAddressList");
            }
            get { return _ipList; }
        }
        public ObservableCollection<TabItem> TabItemList
        {
            set { _tabItemList = value;
                OnPropertyChanged("TabItemList");
            }
            get { return _tabItemList; }
        }

        public int IpSelectedIndex
        {
            set { if(_IpSelectedIndex != value)
                    {
                        _IpSelectedIndex = value;
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IpSelectedIndex"));
                    }
                }
            get { return _IpSelectedIndex; }
        }

        /// <summary>
        /// On a change, and only while PropertyChanged has a subscriber, the selected address is
        /// copied into IpInputMask before IpSelected is announced, so picking a saved address fills
        /// the input.
        /// </summary>
        public string IpSelected
        {
            set { if (_IpSelected != value)
                    {
                        _IpSelected = value;
                        if (PropertyChanged != null)
                        {
                            IpInputMask = value;
                            PropertyChanged(this, new PropertyChangedEventArgs("IpSelected"));
                        }
                    }
                    
                }
            get { return _IpSelected; }
        }

        /// <summary>
        /// Validity is recomputed from IpInputMask on every read. A value assigned to the setter is
        /// ignored and only triggers a re-check and notification. The getter gates the manual
        /// connect command through CanExecuteCmdConnectIpManually.
        /// </summary>
        private bool IsIpValid
        {
            set { _IsIpValid = IPAddress.TryParse(IpInputMask, out _);
                OnPropertyChanged("IsIpValid");
            }
            get { return IPAddress.TryParse(IpInputMask, out _); }
        }

        public string IpInputMask
        {
            set { _IpInputMask = value;
                OnPropertyChanged("IpInputMask");
            }
            get { return _IpInputMask; }
        }

        /// <summary>
        /// Wraps each execute and can-execute pair in Commands; the can-execute methods are polled
        /// whenever WPF raises RequerySuggested.
        /// </summary>
        private void InitCommands()
        {
            CommandSaveIp = new Commands(new Commands.ICommandOnExecute(ExecuteCmdSaveIp), new Commands.ICommandOnCanExecute(CanExecuteCmdAlwaysTrue));
            CommandDeleteIp = new Commands(new Commands.ICommandOnExecute(ExecuteCmdDeleteIp), new Commands.ICommandOnCanExecute(CanExecuteCmdAlwaysTrue));
            CommandConnectByManualIp = new Commands(new Commands.ICommandOnExecute(ExecuteCmdConnectManualByIp), new Commands.ICommandOnCanExecute(CanExecuteCmdConnectIpManually));
            CommandDiscovery = new Commands(new Commands.ICommandOnExecute(ExecuteCmdDiscovery), new Commands.ICommandOnCanExecute(CanExecuteCmdAlwaysTrue));
            CommandOpenNetworkSettings = new Commands(new Commands.ICommandOnExecute(ExecuteCmdWinNetSettings), new Commands.ICommandOnCanExecute(CanExecuteCmdAlwaysTrue));
            CommandConnectAll = new Commands(new Commands.ICommandOnExecute(ExecuteCmdConnectAll), new Commands.ICommandOnCanExecute(CanExecuteCmdConnectAll));
            CommandDisconnectAll = new Commands(new Commands.ICommandOnExecute(ExecuteCmdDisconnectAll), new Commands.ICommandOnCanExecute(CanExecuteCmdDisconnectAll));
            CmdLanguage = new Commands(new Commands.ICommandOnExecute(ExeCmdLanguage), new Commands.ICommandOnCanExecute(CanExeLanguage));
            
        }

        public bool CanExeLanguage(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Only shows the restart notice in the Language current at call time; if Language is
        /// neither value, nothing is shown.
        /// </summary>
        public void ExeCmdLanguage(object parameter)
        {
            switch(Language){
                case ELANGUAGES.E_GERMAN:
                    MessageBox.Show("Sprache geändert. Bitte starten Sie die Anwendung neu.",
                                    "Sprachauswahl", MessageBoxButton.OK, MessageBoxImage.Information,
                                    MessageBoxResult.No);
                    break;
                case ELANGUAGES.E_ENGLISH:
                    MessageBox.Show("Language changed. Please restart the Application.",
                                    "Set language", MessageBoxButton.OK, MessageBoxImage.Information,
                                    MessageBoxResult.No);
                break;
            }
        }

        public void ExecuteCmdWinNetSettings(object parameter)
        {
            
                    // Opens the Windows network connections control panel applet.
                    Process.Start("NCPA.cpl");
            
        }

        /// <summary>
        /// The information box blocks until it is closed, and only then does the work start.
        /// Connected rows are found on a background task. The disconnects then run on the UI
        /// thread, where OnConnectionStatus removes the matching tabs.
        /// </summary>
        public void ExecuteCmdDisconnectAll(object parameter)
        {
            IsBusyDisconnect = true;

            string warningOne, warningTwo;

            switch (Language)
            {
                case ELANGUAGES.E_GERMAN:
                    warningOne = "Alle Verbindungen werden getrennt.";
                    warningTwo = "Verbindung";
                    break;
                case ELANGUAGES.E_ENGLISH:
                    warningOne = "All connection will be disconnected";
                    warningTwo = "Connection";
                    break;
                default:
                    warningOne = "All connection will be disconnected";
                    warningTwo = "Connection";
                    break;
            }
            MessageBox.Show(warningOne, warningTwo, MessageBoxButton.OK, MessageBoxImage.Information);
            
            Task.Run(()=>{

                // Collects the indexes of rows whose address reports connected; the dispatcher
                // block below looks them up in ModulList again.
                List<int> modulToDisconnect = new List<int>();
                for (int i = 0; i < ModulList.Count; i++)
                {
                    if(IsAlreadyConnected(ModulList.ElementAt(i).IpModulInfo))
                    {
                        modulToDisconnect.Add(i);
                    }
                };

                Application.Current.Dispatcher.BeginInvoke((Action)(() => {

                    for(int i =0; i < modulToDisconnect.Count;i++)
                    {
                        ModulList.ElementAt(modulToDisconnect.ElementAt(i)).ExecuteCmdDisconnect(null);
                        // This sleep runs on the UI thread and spaces the disconnect notices 20 ms
                        // apart.
                        Thread.Sleep(20);
                    }
                    // The summary flags are cleared once every collected row has been told to
                    // disconnect, whatever the results.
                    AtLeastOneConnected = false;
                    AllConnected = false;
                    IsBusyDisconnect = false;

                }));

               
            });
           
        }
        /// <summary>
        /// Runs entirely on the calling thread. Each row whose address is not reported connected
        /// raises its connect notice, 20 ms apart, and the summary flags are then set to true.
        /// </summary>
        public void ExecuteCmdConnectAll(object parameter)
        {

            for (int i = 0; i < ModulList.Count; i++)
            {
                
                if (IsAlreadyConnected(ModulList.ElementAt(i).IpModulInfo) == false)
                {

                    AddToList(ModulList.Count, null, IPAddress.Parse(ModulList.ElementAt(i).IpModulInfo));
                    ModulList.ElementAt(i).ExecuteCmdConnect(null);
                    Thread.Sleep(20);
                };
            }
            AllConnected = true;
            AtLeastOneConnected = true;
        }
        /// <summary>
        /// Marks ConnectedOnce and logs the start, then clears ModulList and refills it from a
        /// discovery run on a background task. When rows are connected, the user must confirm
        /// before anything is cleared.
        /// </summary>
        public void ExecuteCmdDiscovery(object parameter)
        {
            ConnectedOnce = true;
            // Elapsed ticks divided by ticks per second give seconds; for example, 25,000,000
            // ticks since construction are logged as 2.5.
            Logger.Add(new LogEntry { Timestamp = ((DateTime.Now.Ticks - ticks) / (float)TimeSpan.TicksPerSecond), Message = "Netzwerk wird nach Modulen durchsucht..." });
            bool IsConnected = false;
            // Uses the rows' own IsConnected flags to decide whether a confirmation is needed.
            for (int i = 0; i < ModulList.Count; i++)
            {
                if (ModulList.ElementAt(i).IsConnected)
                {
                    IsConnected = true;
                }
            }
            string WarningModuleSearch;
            string WarungModuleSearchHeader;
            if (IsConnected)
            {
                switch (Language)
                {
                    case ELANGUAGES.E_GERMAN:
                        WarningModuleSearch = "Alle bestehenden Verbindungen werden getrennt.\nEventuell noch nicht auf den Modulen gespeicherte Änderungen von Einstellungen bleiben erhalten, werden aber auch nicht gesichert.\nWenn nötig, verbinden Sie sich erneut und führen die Sicherungen durch.\nNetzwerkscan durchführen und Verbindungen schließen, oder abbrechen und Verbindungen erhalten?";
                        WarungModuleSearchHeader = "Warnung";
                        break;
                    case ELANGUAGES.E_ENGLISH:
                        WarningModuleSearch = "All existing connections will be disconnected.\nAny changes to settings that have not yet been saved to the modules are retained, but are also not backed up.\nIf necessary, reconnect and perform the backups.\nPerform network scan and close connections, or disconnect and retain connections?";
                        WarungModuleSearchHeader = "Warning";
                        break;
                    default:
                        WarningModuleSearch = "All existing connections will be disconnected.\nAny changes to settings that have not yet been saved to the modules are retained, but are also not backed up.\nIf necessary, reconnect and perform the backups.\nPerform network scan and close connections, or disconnect and retain connections?";
                        WarungModuleSearchHeader = "Warning";
                        break;
                }
                
                // No is the default button; any answer but Yes leaves all connections and rows as
                // they are.
                MessageBoxResult Result = MessageBox.Show(WarningModuleSearch, WarungModuleSearchHeader, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
                if (Result != MessageBoxResult.Yes)
                {
                    return;
                }

                IsBusy = true;
                // Starts at 1 so the overview tab stays usable while only the module tabs are
                // disabled.
                for (int i = 1; i < TabItemList.Count; i++)
                {
                    TabItemList.ElementAt(i).IsEnabled = false;
                }

                // Disconnecting each connected row first lets OnConnectionStatus remove its tab
                // before the rows are cleared.
                for (int i = 0; i < ModulList.Count; i++)
                {
                    if (ModulList.ElementAt(i).IsConnected)
                    {
                        ModulList.ElementAt(i).ExecuteCmdDisconnect(null);
                    }
                }
                _modulList.Clear();

                Task.Run(() =>
                {
                    // The worker waits one second before the search; only this branch, which has
                    // just disconnected modules, waits.
                    Thread.Sleep(1000);
                    List<string> adapterIPList = new List<string>();
                    // The WindNet object is disposed as soon as discovery returns or throws.
                    using (WindNet objConnection = new WindNet())
                    {
                        int index = _NetworkAdapter.IndexNumber;
                        // If IndexNumber is outside InterfaceList or the search fails, the list
                        // stays empty and IsBusy is still cleared below.
                        try
                        {
                            adapterIPList = objConnection.DiscoverModules(_NetworkAdapter.InterfaceList.ElementAt(index).Id);
                        }
                        catch (Exception) { }
                    }

                    // The count is read once, after the Clear. Each Add is posted to the
                    // dispatcher, so results from this run are not compared with each other, and
                    // duplicate records among them all become rows.
                    int oldModuleListCount = _modulList.Count;
                    for (int i = 0; i < adapterIPList.Count; i++)
                    {

                        // A raw record with a null address builds the row through IpGridData's
                        // record parser.
                        AddToList(oldModuleListCount, adapterIPList.ElementAt(i), null);


                    }

                    // These flags are set from the worker thread, possibly before the posted Adds
                    // have run.
                    IsBusy = false;

                    AtLeastOneConnected = false;
                    AllConnected = false;

                });

            }
            else
            {
                // With no connected rows, the list is cleared at once and the scan starts without
                // confirmation or delay.
                IsBusy = true;
                _modulList.Clear();
                Task.Run(() =>
                {
                    List<string> adapterIPList = new List<string>();
                    using (WindNet objConnection = new WindNet())
                    {
                        int index = _NetworkAdapter.IndexNumber;
                        try
                        {
                            adapterIPList = objConnection.DiscoverModules(_NetworkAdapter.InterfaceList.ElementAt(index).Id);
                        }
                        catch (Exception) { }
                    }
                    int oldModuleListCount = _modulList.Count;

                    for (int i = 0; i < adapterIPList.Count; i++)
                    {
                        AddToList(oldModuleListCount, adapterIPList.ElementAt(i), null);
                    }

                    IsBusy = false;
                    AtLeastOneConnected = false;
                    AllConnected = false;
                });
            }
        }

        private void AddToList(int oldListLength, string _module, IPAddress addr)
        {
            IpGridData module;
            if (addr == null)
            {
                module = new IpGridData(_module);
            }
            else
            {
                module = new IpGridData(addr);
            }
            bool contains = false;
            for (int i = 0; i < oldListLength; i++)
            {
                if (module.IpModulInfo == ModulList.ElementAt(i).IpModulInfo)
                {
                    contains = true;
                }
            }
            if (!contains)
            {

                module.CommandConnectionStatus += new PropertyChangedEventHandler(OnConnectionStatus);
                Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                    ModulList.Add(module);
                }));



            }
        }

        private string IpAddressLeadingZeroRemoval(string addr)
        {
            Regex regex = new Regex("(?<=^|\\.)0+(?!\\.|$)");
            return regex.Replace(addr, "");
        }

        /// <summary>
        /// Returns the IsConnected flag of the first row whose address text matches exactly, and
        /// false when no row matches, so an unknown address counts as not connected.
        /// </summary>
        private bool IsAlreadyConnected(string addr)
        {
            bool connected = false;
            for (int i = 0; i < _modulList.Count; i++)
            {
                if (addr == _modulList.ElementAt(i).IpModulInfo)
                {
                    return _modulList.ElementAt(i).IsConnected;
                }
            }
            return connected;
        }

        /// <summary>
        /// Stored in the application settings under CONNECTEDONCE and saved on every assignment, so
        /// it keeps its value across restarts; discovery and a manual connect set it.
        /// </summary>
        public bool ConnectedOnce
        {
            get { return (bool)WindGUIv4.Properties.Settings.Default["CONNECTEDONCE"]; }
            set
            {
                WindGUIv4.Properties.Settings.Default["CONNECTEDONCE"] = value;
                WindGUIv4.Properties.Settings.Default.Save();
                OnPropertyChanged("ConnectedOnce");
            }
        }
        /// <summary>
        /// Leading zeros are stripped before parsing, and IPAddress.Parse throws on text it cannot
        /// read. If no row with that address reports connected, AddToList adds a row or keeps the
        /// existing one, and a worker task posts its connect notice after a 50 ms wait.
        /// </summary>
        public void ExecuteCmdConnectManualByIp(object parameter)
        {
            IPAddress addr = IPAddress.Parse(IpAddressLeadingZeroRemoval(IpInputMask));
            if (IsAlreadyConnected(addr.ToString()) == false)
            {
                AddToList(_modulList.Count, null, addr);
                Task.Run(() =>
                {
                    Thread.Sleep(50);
                    Application.Current.Dispatcher.BeginInvoke((Action)(() => {

                        // Both the Add from AddToList and this call go through the same dispatcher
                        // in posting order, so the entry for the address is listed by now, whether
                        // it was just added or was already there.
                        _modulList.Last(m => m.IpModulInfo == addr.ToString()).ExecuteCmdConnect(null);
                    }));   

                });
                // Blocks the calling thread for 300 ms before ConnectedOnce is stored.
                Thread.Sleep(300);
                ConnectedOnce = true;
            }
        }

        /// <summary>
        /// Removes the first entry equal to IpSelected; removing an absent value changes nothing.
        /// If entries remain, the selection moves to the last one; for example, deleting one of
        /// three entries selects index 1.
        /// </summary>
        public void ExecuteCmdDeleteIp(object parameter)
        {
            IpAddressList.Remove(IpSelected);
            if (IpAddressList.Count() > 0)
            {
                IpSelectedIndex = IpAddressList.Count() - 1;
                
            }
           
        }
        /// <summary>
        /// The normalized text is written back to IpInputMask first, so the input shows what is
        /// stored. A valid address is appended even if it is already listed, and it becomes the
        /// selection.
        /// </summary>
        public void ExecuteCmdSaveIp(object parameter)
        {
           
            IpInputMask = IpAddressLeadingZeroRemoval(IpInputMask);
            if (IPAddress.TryParse(IpInputMask, out _))
            {
                IpAddressList.Add(IpInputMask);
                IpSelected = IpInputMask;
            }
            else
            {
                MessageBox.Show("Invalid IP", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        public bool CanExecuteCmdAlwaysTrue(object parameter)
        {
            return true;
        }

        /// <summary>
        /// This check only ever sets AtLeastOneConnected and never clears it;
        /// ExecuteCmdDisconnectAll and discovery clear it.
        /// </summary>
        public bool CanExecuteCmdDisconnectAll(object parameter)
        {
            
            for (int i = 0; i < ModulList.Count; i++)
            {
                if (ModulList.ElementAt(i).IsConnected)
                {
                    AtLeastOneConnected = true;
                }
            }
            return (AtLeastOneConnected && ModulList.Count > 0) ? true : false;
        }
        public bool CanExecuteCmdConnectIpManually(object parameter)
        {
            return IsIpValid;
        }
        /// <summary>
        /// AllConnected is set by connect-all and cleared by disconnect-all and discovery; single
        /// connects do not change it.
        /// </summary>
        public bool CanExecuteCmdConnectAll(object parameter)
        {
            return (AllConnected == false && ModulList.Count > 0) ? true : false;
        }

        /// <summary>
        /// Receives the notices IpGridData raises, whose PropertyName is a tag such as CON:address
        /// or DIS:address, and uses only the first letter. C marks the row connected and appends a
        /// collapsed tab titled with the address. D marks the row disconnected and, for each tab
        /// titled with that address, disconnects its ModulViewModel and removes the tab. Other
        /// letters, such as an ERR notice, change nothing, and an empty name is skipped.
        /// </summary>
        private void OnConnectionStatus(object sender, PropertyChangedEventArgs e)
        {
            string state = e.PropertyName.ToString();
            if (state.Length > 0)
            {
                string header = state.Substring(0, 1);
                state = state.Remove(0, 4);

                IpGridData data = (IpGridData)sender;
                if (header.ElementAt(0) == 'C')
                {
                    data.IsConnected = true;
                    UC_ModuleTab ModulTab = new UC_ModuleTab(data.IpModulInfo);
                    ToolTip selectedModulToolTip = new ToolTip {
                       
                            Content = data.IpModulInfo
                        
                    };
                    TabItem tabItem = new TabItem();
                    tabItem.ToolTip = selectedModulToolTip;
                    // The header holds the address text; the D branch finds tabs by comparing it
                    // with IpModulInfo.
                    tabItem.Header = data.IpModulInfo;
                    tabItem.Content = ModulTab;
                    tabItem.Visibility = Visibility.Collapsed;
                    tabItem.IsTabStop = false;
                    TabItemList.Add(tabItem);
                 
                }else if(header.ElementAt(0) == 'D')
                {
                    data.IsConnected = false;
                    
                    for (int i = 0; i < TabItemList.Count; i++)
                    {
                        TabItem tabItem = TabItemList.ElementAt(i);
                        if(tabItem.Header.ToString() == data.IpModulInfo) {
                            ((WindGUIv4.LOGIC.ModulViewModel)((UC_ModuleTab)tabItem.Content).DataContext).ExecuteCmdDisConnect(sender);
                            TabItemList.Remove(tabItem);
                        }
                    }
                    
                }
                
            }
        }



        protected void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));

            }
        }
    }
}
