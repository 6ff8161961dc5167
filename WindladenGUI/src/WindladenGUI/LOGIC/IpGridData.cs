/*
 * Holds one module row for binding: its address, firmware, name, hex mode and connected flag,
 * raising PropertyChanged when any of them changes. A row is built empty, from a raw discovery
 * record parsed by Update, or from an IPAddress. Its connect and disconnect commands do not
 * contact the module. They raise CommandConnectionStatus with a tag such as CON:address,
 * DIS:address or ERR:text:address. The subscriber then sets IsConnected, which decides which of
 * the two commands can execute.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows.Input;
using WindGUIv4.UTILITIES;

namespace WindladenGUI.LOGIC
{
    public class IpGridData : INotifyPropertyChanged
    {
        
        private string _TotalInfo;
        private string _IpAddress;
        private string _Firmware;
        private string _ModulName;

        private bool _isChecked;
        private bool _isArdyCon;

        private EGUIHEXSTATUS _HexMode;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Carries connection notices rather than property changes; the PropertyName holds the tag
        /// for the subscriber to read.
        /// </summary>
        public event PropertyChangedEventHandler CommandConnectionStatus;

        public ICommand CommandConnect { get; set; }
        public ICommand CommandDisconnect { get; set; }
        public IpGridData()
        {
            initData();
        }
        /// <summary>
        /// Fills the fields from a raw discovery record. On a short or malformed record, fields
        /// parsed before the failure keep their values and the rest stay blank.
        /// </summary>
        public IpGridData(string rawData)
        {
            
            initData();
            this.Update(rawData);   
        }
        public IpGridData(IPAddress addr)
        {
            
            initData();
            IpModulInfo = addr.ToString();
        }

        private void initCommands()
        {
            CommandConnect = new Commands(new Commands.ICommandOnExecute(ExecuteCmdConnect), new Commands.ICommandOnCanExecute(CanExecuteCmdConnect));
            CommandDisconnect = new Commands(new Commands.ICommandOnExecute(ExecuteCmdDisconnect), new Commands.ICommandOnCanExecute(CanExecuteCmdDisconnect));
        }
        /// <summary>
        /// Raises ERR:text:address; ConnectionManager's handler acts only on tags starting with C
        /// or D.
        /// </summary>
        public void Error(string error)
        {
            OnCommandConnectionStatus($"ERR:{error}:{IpModulInfo}");
        }
        public void ExecuteCmdConnect(object parameter)
        {
            OnCommandConnectionStatus($"CON:{IpModulInfo}");
        }
        public void ExecuteCmdDisconnect(object parameter)
        {
            OnCommandConnectionStatus($"DIS:{IpModulInfo}");
        }
        public bool CanExecuteCmdDisconnect(object parameter)
        {
            return IsConnected;
        }
        public bool CanExecuteCmdConnect(object parameter)
        {
            return (IsConnected == false);
        }
        /// <summary>
        /// Every constructor starts here, so the command objects exist before any field is set from
        /// data.
        /// </summary>
        private void initData()
        {
            _TotalInfo = "";            
            _IpAddress = "";            
            _Firmware = "";          
            _ModulName = "";
            _isChecked = false;
            _isArdyCon = false;
            this.initCommands();
        }

        public string TotalModuleInfo {
                get { return _TotalInfo; }
                set { if(_TotalInfo != value)
                    {
                        _TotalInfo = value;
                        OnPropertyChanged("TotalModuleInfo");
                    }
                }    
            }
        public string IpModulInfo  {
                get { return _IpAddress; }
                set { if(_IpAddress != value)
                    {
                        _IpAddress = value;
                        OnPropertyChanged("IpModulInfo");
                    }
                }    
            }
        public string FirmwareInfo {
                get { return _Firmware; }
                set { if (_Firmware != value)
                    {
                        _Firmware = value;
                        OnPropertyChanged("FirmwareInfo");
                    }
                }    
            }

        public string HardwareRev { get; set; }
        /// <summary>
        /// Exposed as the enum member's name; assigning text that names no member makes Enum.Parse
        /// throw.
        /// </summary>
        public string HexMode
         {
            get { return Enum.GetName(typeof(EGUIHEXSTATUS), _HexMode).ToString(); }
            set {
                
                _HexMode = (EGUIHEXSTATUS)Enum.Parse(typeof(EGUIHEXSTATUS), value);
                OnPropertyChanged("HexMode");
             }
        }
        public string ModulnameInfo {
                get { return _ModulName; }
                set { if (_ModulName != value)
                    {
                        _ModulName = value;
                        OnPropertyChanged("ModulnameInfo");
                    }
                }    
            }
        public bool IsChecked    {
                get { return _isChecked;}
                set {if(_isChecked != value)
                    {
                        _isChecked = value;
                        OnPropertyChanged("IsChecked");
                    }
                }    
            }
        /// <summary>
        /// Set by the subscriber when it handles a notice; this flag decides which of
        /// CommandConnect and CommandDisconnect can execute.
        /// </summary>
        public bool IsConnected {
                get { return _isArdyCon; }
                set
                {
                    if (_isArdyCon != value)
                    {
                        _isArdyCon = value;
                        OnPropertyChanged("IsConnected");
                    }
                }
            }
       /// <summary>
       /// Reads a fixed layout. Character 0 is a hex status code unless it is W, and character 1 is
       /// the hardware revision. Characters 2 to 16 hold the firmware text, characters 18 to 21
       /// hold the four address bytes as character codes, and everything from 22 on is the module
       /// name. Character 17 is not read.
       /// </summary>
       private void Update(string rawData)
        {
            int ip0, ip1, ip2, ip3;
            char[] IpAddress;
            try
            {
                if (rawData[0] != 'W')
                {
                    // The character's code is cast straight to the enum. If that value names no
                    // member, GetName returns null and the ToString call throws, which ends the
                    // parse in the catch.
                    EGUIHEXSTATUS hexStatus = (EGUIHEXSTATUS)rawData[0];

                    int hardwareRev = (int)rawData[1];

                    HexMode = Enum.GetName(typeof(EGUIHEXSTATUS), hexStatus).ToString();

                    HardwareRev = ("V.1." + hardwareRev.ToString());

                    // Takes the 15 characters from index 2 and prefixes Wi.
                    FirmwareInfo = ("Wi" + rawData.Substring(2, 15));
                }
                else
                {
                    HexMode = Enum.GetName(typeof(EGUIHEXSTATUS), EGUIHEXSTATUS.Unknown).ToString();
                    HardwareRev = "Unknown";
                    // A record starting with W keeps its first 17 characters unchanged as the
                    // firmware text.
                    FirmwareInfo = rawData.Substring(0, 17);
                }

                IpAddress = new char[4] { '0', '0', '0', '0' };

                IpAddress[0] = rawData.ElementAt(18);
                IpAddress[1] = rawData.ElementAt(19);
                IpAddress[2] = rawData.ElementAt(20);
                IpAddress[3] = rawData.ElementAt(21);

                // Each octet is the character's numeric code; for example, characters with codes
                // 192, 168, 0 and 10 give 192.168.0.10.
                ip0 = (int)IpAddress[0];
                ip1 = (int)IpAddress[1];
                ip2 = (int)IpAddress[2];
                ip3 = (int)IpAddress[3];

                IpModulInfo = ($"{ip0}.{ip1}.{ip2}.{ip3}");
                ModulnameInfo = (rawData.Substring(22));
            }
            catch (Exception)
            {
                // Any exception, such as an index past the end of a short record, ends the parse
                // silently and keeps earlier assignments.
                return;
            }
           
        }


        protected void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));

            }
        }

        /// <summary>
        /// Raises nothing when no handler is attached.
        /// </summary>
        private void OnCommandConnectionStatus(string data)
        {
            if(CommandConnectionStatus != null)
            {
                CommandConnectionStatus(this, new PropertyChangedEventArgs(data));
            }
        }

    }
}
