/*
 * Hosts one tab per connected module and sends the tabs' connection and copy events through a
 * single handler, HandleEvents. The constructor creates the ConnectionManager from the saved
 * language and makes it the DataContext before the XAML loads. It then fills the address list from
 * application settings, and closing the window writes the language and addresses back. Events
 * whose source is a module view model are logged with the seconds elapsed since the window was
 * built. Copy events push data from the sending module's view model into every module tab, while
 * failures, losses, disconnects and resets drop the tabs of modules that no longer report a
 * connection. Changing the selected tab stops calibrations on all connected modules.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WindladenGUI.LOGIC;
using WindGUIv4.LOGIC;
using WindGUIv4.UTILITIES;
using WindGUIv4.VIEWS;

namespace WindGUIv4
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Member
        /// <summary>
        /// Created in initData and used as the window's DataContext. Every handler below reads its
        /// tab list, module list, address list and logger, so initData must run before anything
        /// else touches it.
        /// </summary>
        ConnectionManager _ModulConnectionManager;
        /// <summary>
        /// Start time of the window in ticks. HandleEvents subtracts it from the current time, so
        /// log timestamps are seconds since the window was built.
        /// </summary>
        long ticks = DateTime.Now.Ticks;
        readonly EventWaitHandle waitHandle = new AutoResetEvent(false);
        #endregion member
        #region Konstruktor
        public MainWindow()
        {
            // initData runs before InitializeComponent so the DataContext and the routed event
            // handlers already exist when the XAML loads and its bindings resolve. loadIPAddress
            // needs the ConnectionManager that initData creates.
            initData();
            InitializeComponent();
            loadIPAddress();
            // Language and addresses are persisted only through this handler, when the window
            // closes.
            this.Closed += MainWindow_Closed;
        }
        #endregion konstruktor
        #region Member Init
        private void initData()
        {
            _ModulConnectionManager = new ConnectionManager(loadLanguage());
            // The handlers below are attached on the window, so these module tab events all end in
            // HandleEvents as they route through it, and HandleEvents tells them apart by
            // RoutedEvent.
            DataContext = _ModulConnectionManager;
            //User Controls Events

            this.AddHandler(UC_ModuleTab.EventConnectionEstablished, new RoutedEventHandler(HandleEvents));
            this.AddHandler(UC_ModuleTab.EventCopyRoutes, new RoutedEventHandler(HandleEvents));
            this.AddHandler(UC_ModuleTab.EventCopySettings, new RoutedEventHandler(HandleEvents));
            this.AddHandler(UC_ModuleTab.EventCopyConfigurationPage, new RoutedEventHandler(HandleEvents));
            this.AddHandler(UC_ModuleTab.EventConnectionLost, new RoutedEventHandler(HandleEvents));
            this.AddHandler(UC_ModuleTab.EventConnectionFailed, new RoutedEventHandler(HandleEvents));
            this.AddHandler(UC_ModuleTab.EventIsConnecting, new RoutedEventHandler(HandleEvents));
            this.AddHandler(UC_ModuleTab.EventReset, new RoutedEventHandler(HandleEvents));
            this.AddHandler(UC_ModuleTab.EventDisconnect, new RoutedEventHandler(HandleEvents));
            this.AddHandler(UC_ModuleTab.EventTryConnect, new RoutedEventHandler(HandleEvents));
        }
        #endregion

        #region Events Ehandling
        private void HandleEvents(object sender, RoutedEventArgs e)
        {
            ModulViewModel aSender;
            try
            {
                // The cast and the log entry sit in a try, so an event whose original source is
                // not a module view model gets no log entry and the failure is swallowed.
                aSender = (ModulViewModel)e.OriginalSource;
                // Dispatcher.Invoke runs the append on the window's dispatcher thread and waits
                // until it is done.
                this.Dispatcher.Invoke(() =>
                {
                    long modulLocalClk = DateTime.Now.Ticks;
                    string message = aSender._ipData.IpModulInfo + " " + e.RoutedEvent.ToString();
                    // Example: 25,000,000 ticks after start gives 25,000,000 / 10,000,000 = 2.5
                    // seconds.
                    _ModulConnectionManager.Logger.Add(new LogEntry { Timestamp = (modulLocalClk-ticks)/(float)TimeSpan.TicksPerSecond, Message = message });
                }
                );
            }
            catch (Exception)
            {

            }

            // EventIsConnecting, and EventTryConnect, which has no branch, are only logged.
            if (e.RoutedEvent == UC_ModuleTab.EventIsConnecting)
            {
            }
            else
            if (e.RoutedEvent == UC_ModuleTab.EventCopySettings)
            {
                // Every tab whose content is exactly a UC_ModuleTab, including the sender's own
                // tab, receives the source's address, its current pipe and its own Clone of the
                // parameter set, and then has CanAddSettings set.
                for (int i = 0; i < _ModulConnectionManager.TabItemList.Count; i++)
                {
                    {
                        TabItem ti = _ModulConnectionManager.TabItemList.ElementAt(i);
                        // The exact type comparison skips tabs with any other content, and it also
                        // skips subclasses of UC_ModuleTab.
                        if (ti.Content.GetType() == typeof(UC_ModuleTab))
                        {
                            ModulViewModel vm = (ModulViewModel)((UC_ModuleTab)ti.Content).DataContext;
                            ModulViewModel source = (ModulViewModel)e.OriginalSource;
                            vm.CopyInformation.Ip = source._ipData.IpModulInfo;
                            vm.CopyInformation.setPipe(source._data._network.CurrentPipe);
                            vm._copyParamSet = source._copyParamSet.Clone();
                            vm.CanAddSettings = true;
                        }
                    }
                }
            }
            else
            if (e.RoutedEvent == UC_ModuleTab.EventCopyRoutes)
            {
                // Works the same way as the settings copy, except that the source's routing table
                // is assigned without a Clone call before CanAddRoutings is set.
                for (int i = 0; i < _ModulConnectionManager.TabItemList.Count; i++)
                {
                    {
                        TabItem ti = _ModulConnectionManager.TabItemList.ElementAt(i);
                        if (ti.Content.GetType() == typeof(UC_ModuleTab))
                        {
                            ModulViewModel vm = (ModulViewModel)((UC_ModuleTab)ti.Content).DataContext;
                            ModulViewModel source = (ModulViewModel)e.OriginalSource;
                            vm._routingsSynced.A = false;
                            vm._CopiedRoutingTable = source._CopiedRoutingTable;
                            vm.CanAddRoutings = true;
                        }
                    }
                }
            }
            else
            if (e.RoutedEvent == UC_ModuleTab.EventConnectionFailed)
            {
                // Failed and lost connections remove stale tabs and report each one in a message
                // box. Disconnect and reset below remove them without a message.
                ResetConnectionStatus(true);
            }
            else
            if (e.RoutedEvent == UC_ModuleTab.EventConnectionLost)
            {
                ResetConnectionStatus(true);
            }
            else
            if (e.RoutedEvent == UC_ModuleTab.EventDisconnect)
            {
                ResetConnectionStatus(false);
            }
            else
            if (e.RoutedEvent == UC_ModuleTab.EventReset)
            {
                ResetConnectionStatus(false);
            }
            else
            if (e.RoutedEvent == UC_ModuleTab.EventConnectionEstablished)
            {
                // Only a tab whose module address text equals the sender's is made visible. All
                // other tabs keep their visibility.
                for (int i = 0; i < _ModulConnectionManager.TabItemList.Count; i++)
                {
                    {
                        TabItem ti = _ModulConnectionManager.TabItemList.ElementAt(i);
                        if (ti.Content.GetType() == typeof(UC_ModuleTab))
                        {
                            ModulViewModel vm = (ModulViewModel)((UC_ModuleTab)ti.Content).DataContext;
                            ModulViewModel source = (ModulViewModel)e.OriginalSource;
                            if (vm._ipData.IpModulInfo == source._ipData.IpModulInfo)
                            {
                                _ModulConnectionManager.TabItemList.ElementAt(i).Visibility = Visibility.Visible;
                            }
                        }
                    }
                }
            }
            else
            if (e.RoutedEvent == UC_ModuleTab.EventCopyConfigurationPage)
            {
                for (int i = 0; i < _ModulConnectionManager.TabItemList.Count; i++) //#0 ist das NG Setup Page
                {
                    {
                        TabItem ti = _ModulConnectionManager.TabItemList.ElementAt(i);
                        if (ti.Content.GetType() == typeof(UC_ModuleTab))
                        {
                            // Each configuration part except CopyText is given to the target as a
                            // Clone result rather than the source's object. Copied then marks the
                            // target as holding a copied page.
                            ModulViewModel vm = (ModulViewModel)((UC_ModuleTab)ti.Content).DataContext;
                            ModulViewModel source = (ModulViewModel)e.OriginalSource;
                            //copy content of CopyConfiguration to element
                            vm._copyConfiguration.Modus = (modus)source._copyConfiguration.Modus.Clone();
                            vm._copyConfiguration.Thc = (thc)source._copyConfiguration.Thc.Clone();
                            vm._copyConfiguration.GlobalAllNotesOff = source._copyConfiguration.GlobalAllNotesOff.Clone();
                            vm._copyConfiguration.NoteOff = (boolProperty)source._copyConfiguration.NoteOff.Clone();
                            vm._copyConfiguration.NoteStrict = (boolProperty)source._copyConfiguration.NoteStrict.Clone();
                            vm._copyConfiguration.Parameter = (ruleDataGrid)source._copyConfiguration.Parameter.Clone();
                            vm._copyConfiguration.CopyText = source._copyConfiguration.CopyText;
                            vm._copyConfiguration.Copied = true;
                        }
                    }
                }
            }
            // Marking the event handled stops it from routing further once the window has
            // processed it.
            e.Handled = true;
        }

        /// <summary>
        /// Removes the tab of every module that reports not connected, and marks the matching
        /// address entry as disconnected. Waits 200 ms on the calling thread first. The scan stops
        /// at tab 1, and any exception ends it silently.
        /// </summary>
        private void ResetConnectionStatus(bool error)
        {
            try
            {
                Thread.Sleep(200);
                // Counting down, since a removed tab moves the later ones up.
                for (int i = _ModulConnectionManager.TabItemList.Count - 1; i >= 1; i--)
                {
                    // The cast assumes every tab from index 1 on holds a UC_ModuleTab whose
                    // DataContext is a ModulViewModel. Any other tab throws, and the exception
                    // ends the whole scan.
                    ModulViewModel vm = (ModulViewModel)((UC_ModuleTab)(_ModulConnectionManager.TabItemList.ElementAt(i)).Content).DataContext;
                    if (vm._NetWork.IsConnected == false)
                    {
                        //remove all connected Elements
                        for (int j = 0; j < _ModulConnectionManager.ModulList.Count; j++)
                        {
                            IpGridData grd = _ModulConnectionManager.ModulList.ElementAt(j);
                            // The tab and the address entry are paired by comparing their address
                            // text.
                            if (vm._ipData.IpModulInfo == grd.IpModulInfo)
                            {
                                _ModulConnectionManager.TabItemList.Remove(_ModulConnectionManager.TabItemList.ElementAt(i));
                                _ModulConnectionManager.ModulList.ElementAt(j).IsConnected = false;
                                if (error == true)
                                    MessageBox.Show("Verbindungsprobleme bei Modul " + _ModulConnectionManager.ModulList.ElementAt(j).IpModulInfo, "Error", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// This handler and HandleConnectStatus only mark the event handled, which ends its route
        /// at this element.
        /// </summary>
        private void HandleConnectionLost(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        private void HandleConnectStatus(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }
        private void OnConnectionStatus(object sender, PropertyChangedEventArgs e)
        {
            string grd = e.PropertyName.ToString();
        }

        /// <summary>
        /// Walks the visual tree depth first and yields each matching node before searching its
        /// descendants. The sequence is lazy, and a null root yields nothing. Example: window,
        /// grid, two buttons yields both buttons in child order for T = Button.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
        #endregion events ehandling

        #region saveload initial datas

        /// <summary>
        /// Keeps at most 30 addresses, under keys IP00 to IP29, with the count stored in IPLIST.
        /// With 42 addresses, IPLIST becomes 30 and the last 12 are not stored. These keys must
        /// exist as defined settings, or the settings indexer throws.
        /// </summary>
        private void saveIPAddress()
        {
            int cnt = _ModulConnectionManager.IpAddressList.Count;
            if (cnt > 30)
                cnt = 30;
            Properties.Settings.Default["IPLIST"] = cnt;
            for (int i = 0; i < cnt; i++)
            {
                // D2 pads the index to two digits, so 7 becomes "IP07". loadIPAddress builds the
                // same keys.
                string key = "IP" + string.Format("{0:D2}", i);
                string val = _ModulConnectionManager.IpAddressList.ElementAt(i);
                Properties.Settings.Default[key] = val;
            }
            Properties.Settings.Default["IPSELECTED"] = _ModulConnectionManager.IpSelectedIndex;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Reads IPLIST entries back in order and appends them to whatever the list already holds,
        /// then restores the selected index. It runs from the constructor, after the XAML has
        /// loaded.
        /// </summary>
        private void loadIPAddress()
        {
            int nrOfModuls = (int)Properties.Settings.Default["IPLIST"];
            int idxSelected = (int)Properties.Settings.Default["IPSELECTED"];
            string key = "IP";
            for (int i = 0; i < nrOfModuls; i++)
            {
                key = "IP" + string.Format("{0:D2}", i);
                _ModulConnectionManager.IpAddressList.Add((string)Properties.Settings.Default[key]);
            }
            _ModulConnectionManager.IpSelectedIndex = idxSelected;
        }

        /// <summary>
        /// The language is saved before the addresses. Both methods call Save, so each write is
        /// persisted separately.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            saveLanguage(_ModulConnectionManager);
            saveIPAddress();
        }
        /// <summary>
        /// Returns the stored culture string. If reading LANG throws, "de-DE" is written to the
        /// in-memory settings and returned, and it is persisted only when a later Save runs.
        /// </summary>
        private string loadLanguage()
        {
            string activeLanguage = "";
            try
            {
                activeLanguage = (string)Properties.Settings.Default["LANG"];
            }
            catch (Exception) //falls noch nichts da ist
            {
                Properties.Settings.Default["LANG"] = "de-DE";
                activeLanguage = (string)Properties.Settings.Default["LANG"];
            }
            return activeLanguage;
        }
        /// <summary>
        /// Maps the view model's enum back to the culture string that loadLanguage reads: E_ENGLISH
        /// becomes "en", and E_GERMAN or any other value becomes "de-DE".
        /// </summary>
        private void saveLanguage(ConnectionManager vm)
        {
            ELANGUAGES vmLanguage = vm.Language;
            switch (vmLanguage)
            {
                case ELANGUAGES.E_GERMAN:
                    {
                        Properties.Settings.Default["LANG"] = "de-DE";
                        break;
                    }
                case ELANGUAGES.E_ENGLISH:
                    {
                        Properties.Settings.Default["LANG"] = "en";
                        break;
                    }
                default:
                    {
                        Properties.Settings.Default["LANG"] = "de-DE";
                        break;
                    }
            }
            Properties.Settings.Default.Save();
        }
        #endregion saveload initial datas

        /// <summary>
        /// Any selection change stops calibrations on every connected module tab from index 1 on,
        /// so no calibration of a connected module keeps running after the selection moves. Index 0
        /// is never cast to UC_ModuleTab.
        /// </summary>
        private void TabMainControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Allestops
            for (int i = 1; i < _ModulConnectionManager.TabItemList.Count; i++)
            {
                ModulViewModel vm = (ModulViewModel)((UC_ModuleTab)(_ModulConnectionManager.TabItemList.ElementAt(i)).Content).DataContext;
                if (vm._NetWork.IsConnected == true)
                {
                    vm.StopAllCalibrations();
                }
            }
            // SelectionChanged is a bubbling routed event, so marking it handled keeps it from
            // reaching parent elements.
            e.Handled = true;
        }
    }
}
