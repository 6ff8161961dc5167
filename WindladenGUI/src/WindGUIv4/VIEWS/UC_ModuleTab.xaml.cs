/*
 * A WPF tab for one module. With an IP address it builds the view model, creates fresh logic and
 * network objects, hooks their events to the handlers here and connects; a background task then
 * asks the module for its configuration, routing metadata and every pipe's parameters. Replies
 * arrive through the network status event: "RX" drains the receive queue in ParseRxData, which
 * decodes each packet by its type character into view-model fields. View-model commands and
 * connection changes are passed on as bubbling routed events whose source is the view model. Tab
 * switches turn module-side calibration and solo/mute output off or back on.
 */
using ClassWindNet;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Threading.Tasks;
using System.Threading;
using WindGUIv4.UTILITIES;
using WindladenGUI.LOGIC;
using System.Text.Json;
using static ClassWindNet.EnumWind;
using SnmpSharpNet;
using Microsoft.Win32;


namespace WindGUIv4.VIEWS
{
    /// <summary>
    /// Interaktionslogik für UC_ModuleTab.xaml
    /// </summary>
    public partial class UC_ModuleTab : UserControl
    {
        #region Fields

        /// <summary>
        /// Address handed to Connect by InitData. The parameterless constructor never connects, so
        /// there the loopback default stays unused.
        /// </summary>
        string _IpAddr = "127.0.0.1";
        /// <summary>
        /// Set by rulesDataBlockToRouteGrid: false once the routing table holds E_NROFRULES rows,
        /// true again while it holds fewer.
        /// </summary>
        bool _isAllowedToAddRoute = true;

        /// <summary>
        /// Only the IP constructor creates it. After the parameterless constructor it stays null,
        /// which setParamDataContext checks for and the other handlers do not.
        /// </summary>
        private LOGIC.ModulViewModel _ViewModel;

        private static System.Timers.Timer aTimerDownloadBottonBlock; // onlly for debuging

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Builds the XAML only: no view model, no DataContext, no event wiring and no connection.
        /// </summary>
        public UC_ModuleTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: the view model must exist and be the DataContext before InitData
        /// assigns into its fields and ends by connecting to ipAddr.
        /// </summary>
        public UC_ModuleTab(string ipAddr)
        {
            InitializeComponent();

            _IpAddr = ipAddr;

            // viewmodel for databind
            _ViewModel = new LOGIC.ModulViewModel(ipAddr);

            // bind to UI
            this.DataContext = _ViewModel;

            // try auto connect if startup connect is on
            _ViewModel.TryConnect();

            // Runs after TryConnect, so the logic and network objects it creates replace whatever
            // the view model held when TryConnect ran.
            InitData();
        }

        #endregion // Constructors

        #region Properties
        // Create a custom routed event by first registering a RoutedEventID
        // This event uses the bubbling routing strategy
        public static readonly RoutedEvent EventTest = EventManager.RegisterRoutedEvent(
            "EventTest", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UC_ModuleTab));
        /// <summary>
        /// Each of these events is raised with the view model as its source (the second
        /// RoutedEventArgs argument), so a listening ancestor can tell which module tab sent it.
        /// </summary>
        public static readonly RoutedEvent EventConnectionEstablished = EventManager.RegisterRoutedEvent(
            "EventConnectionEstablished", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UC_ModuleTab));
        public static readonly RoutedEvent EventConnectionLost = EventManager.RegisterRoutedEvent(
            "EventConnectionLost", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UC_ModuleTab));
        public static readonly RoutedEvent EventCopySettings = EventManager.RegisterRoutedEvent(
            "EventCopySettings", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UC_ModuleTab));
        public static readonly RoutedEvent EventCopyRoutes = EventManager.RegisterRoutedEvent(
            "EventCopyRoutes", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UC_ModuleTab));
        
        /// <summary>
        /// Raised by Connect when the socket does not open, and by WindNetwork_Data on "connection
        /// failed" unless a forced reset is pending.
        /// </summary>
        public static readonly RoutedEvent EventConnectionFailed = EventManager.RegisterRoutedEvent(
            "EventConnectionFailed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UC_ModuleTab));
        public static readonly RoutedEvent EventIsConnecting = EventManager.RegisterRoutedEvent(
            "EventIsConnecting", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UC_ModuleTab));
        public static readonly RoutedEvent EventReset = EventManager.RegisterRoutedEvent(
            "EventReset", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UC_ModuleTab));
        public static readonly RoutedEvent EventDisconnect = EventManager.RegisterRoutedEvent(
            "EventDisconnect", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UC_ModuleTab));
        public static readonly RoutedEvent EventTryConnect = EventManager.RegisterRoutedEvent(
            "EventTryConnect", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UC_ModuleTab));
        public static readonly RoutedEvent EventCopyConfigurationPage = EventManager.RegisterRoutedEvent(
            "EventCopyConfigurationPage", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UC_ModuleTab));

        #endregion // Properties
        #region EventHandlers

        /// <summary>
        /// Handles the view model's disconnect command. The module is told to stop and the socket
        /// is closed first, blocking this thread for up to about 400 ms in disConnect; only then is
        /// EventDisconnect raised.
        /// </summary>
        private void OnCommandEvent(object source, PropertyChangedEventArgs e)
        {
            disConnect();
            RoutedEventArgs args = new RoutedEventArgs(EventDisconnect, _ViewModel);
            RaiseEvent(args);
        }
        /// <summary>
        /// Passes the view model's try-connect command on as EventTryConnect without touching the
        /// network here.
        /// </summary>
        private void OnCommandTryConnect(object source, PropertyChangedEventArgs e)
        {
            RoutedEventArgs args = new RoutedEventArgs(EventTryConnect, _ViewModel);
            RaiseEvent(args);
        }

        /// <summary>
        /// Passes copy commands upward unchanged: settings, routes and the configuration page each
        /// map to their own routed event.
        /// </summary>
        private void OnCommandCopySettingsEvent(object source, PropertyChangedEventArgs e)
        {
            RoutedEventArgs args = new RoutedEventArgs(EventCopySettings, _ViewModel);
            RaiseEvent(args);
        }
        private void OnCommandCopyRoutesEvent(object source, PropertyChangedEventArgs e)
        {
            RoutedEventArgs args = new RoutedEventArgs(EventCopyRoutes, _ViewModel);
            RaiseEvent(args);
        }
        private void OnCommandCopyConfigPageEvent(object source, PropertyChangedEventArgs e)
        {
            RoutedEventArgs args = new RoutedEventArgs(EventCopyConfigurationPage, _ViewModel);
            RaiseEvent(args);
        }


        /// <summary>
        /// RaiseEvent has to run on the control's dispatcher thread, so the synchronous
        /// Dispatcher.Invoke lets this handler be called from any thread.
        /// </summary>
        private void OnCommandConnectionLost(object source, PropertyChangedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                RoutedEventArgs args = new RoutedEventArgs(EventConnectionLost, _ViewModel);
                RaiseEvent(args);
            });
        }

        void timerReset()
        {

        }
        /// <summary>
        /// Handles a packed note report. A property name other than "Ping" is a decimal integer:
        /// the low 16 bits are hp, bits 16–23 the velocity and bits 24–30 the pipe. Example:
        /// 0x0A64012C gives hp 0x012C = 300, velo 0x64 = 100 and pipeNo 0x0A = 10.
        /// </summary>
        private void OnPipePlayed(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Ping")
            {
                // Any other non-numeric property name makes int.Parse throw.
                int tmpValue = int.Parse(e.PropertyName);
                int hp = tmpValue & 0x0000FFFF;
                int velo = tmpValue & 0x00FF0000;
                velo /= 0x00010000;
                // The mask stops at bit 30, so bit 31 (the sign bit) never reaches the pipe number
                // and pipeNo stays in 0-127.
                int pipeNo = tmpValue & 0x7F000000;
                pipeNo /= 0x01000000;
                // Three exclusive cases. During chirp calibration the hp value goes into the
                // current parameter's pdAr and the selected pipe follows the played one. In follow
                // mode (_followOut.A) the selection and the velocity display follow. Otherwise
                // only the played velocity and pipe display change. Every change goes through
                // Dispatcher.Invoke.
                if (_ViewModel._update.calibrationChirpStatus)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        _ViewModel._data._network.CurrentPipe = pipeNo;
                        _ViewModel._para.pdAr = hp;
                        _ViewModel._velo.playedPipe = pipeNo;
                        _ViewModel._text.setNumber(pipeNo);
                    });
                }
                else if (_ViewModel._followOut.A)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        _ViewModel._text.setNumber(pipeNo);
                        _ViewModel._velo.playedVel = velo;
                        _ViewModel._velo.playedPipe = pipeNo;
                        _ViewModel._data._network.CurrentPipe = pipeNo;
                    });
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        _ViewModel._velo.playedVel = velo;
                        _ViewModel._velo.playedPipe = pipeNo;
                    });
                }
            }

        }

        /// <summary>
        /// Any status name other than "C" stops and closes the module connection.
        /// </summary>
        private void OnConnectionStatus(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.ToString() != "C")
            {
                disConnect();
            }
        }

        /// <summary>
        /// Switches the parameter view to pipe no. It does nothing when the parameterless
        /// constructor left _ViewModel null.
        /// </summary>
        void setParamDataContext(int no)
        {
            if (_ViewModel != null)
            {
                _ViewModel.updateView(no);
            }
        }

        /// <summary>
        /// The property name carries the newly selected pipe number as decimal text; a non-numeric
        /// name makes int.Parse throw.
        /// </summary>
        private void OnPipeChanged(object sender, PropertyChangedEventArgs e)
        {
            int no = int.Parse(e.PropertyName);
            setParamDataContext(no);
        }

        #endregion // EventHandlers

        #region Methods

        /// <summary>
        /// instantiates the logic class and registers the corresponding event handlers.
        /// </summary>
        private void InitData()
        {

            // Replaces the view model's logic object, so the subscriptions below attach to this
            // fresh instance.
            _ViewModel._data = new logic();


            _ViewModel._data._network.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnPipeChanged);
            _ViewModel._data._network.PipePlayed += new System.ComponentModel.PropertyChangedEventHandler(OnPipePlayed);
            _ViewModel._data._network.ConnectionStatus += new System.ComponentModel.PropertyChangedEventHandler(OnConnectionStatus);




            // A fresh network object whose StatusAlert is the single entry point for received
            // data, connection changes and upload progress.
            _ViewModel._NetWork = new WindNet();
            _ViewModel._NetWork.StatusAlert += new WindNet.StatusEventHandler(WindNetwork_Data);

            // Each view-model command is bridged to a handler that raises the matching routed
            // event.
            _ViewModel.CommandDisconnectEvent += new PropertyChangedEventHandler(OnCommandEvent);
            _ViewModel.CommandCopyRoutesEvent += new PropertyChangedEventHandler(OnCommandCopyRoutesEvent);
            _ViewModel.CommandConfigCopyEvent += new PropertyChangedEventHandler(OnCommandCopyConfigPageEvent);
            _ViewModel.CommandCopySettingsEvent += new PropertyChangedEventHandler(OnCommandCopySettingsEvent);
            _ViewModel.CommandTryConnectEvent += new PropertyChangedEventHandler(OnCommandTryConnect);

            _ViewModel.EventConnectionLostEvent += new PropertyChangedEventHandler(OnCommandConnectionLost);

            // Edits in routing rows drive the red routing flag through gridDataChanged.
            _ViewModel._RoutingTable.ItemPropertyChanged += new PropertyChangedEventHandler(gridDataChanged);

            // Connects last, so every handler is attached before the first reply can arrive.
            Connect(_IpAddr);
        }

        #region Communication_Rx
        /// <summary>
        /// Builds one routing row from a 12-character rule block, one character per field, read as
        /// its character code; the two channels are shown 1-based. The comment text after the block
        /// may start with ';', which is removed.
        /// </summary>
        private void rulesDataBlockToRouteGrid(string data, string comment)
        {
            ruleDataGrid tmpRuleGrid = new ruleDataGrid();

            for (int i = 0; i < 12; i++)
            {
                // ElementAt returns a char, which converts to its character code, so each field is
                // one raw byte value. data must hold at least 12 characters or ElementAt throws.
                int iData = data.ElementAt(i);
                switch (i)
                {
                    case 0:
                        tmpRuleGrid.dgStopPort = iData.ToString();
                        break;
                    case 1:
                        // Channels come 0-based, as uploaded, and are shown 1-based.
                        tmpRuleGrid.dgStopChn = (iData + 1).ToString();
                        break;
                    case 2:
                        tmpRuleGrid.dgStopNote = iData.ToString();
                        break;
                    case 3:
                        tmpRuleGrid.dgRecvPort = iData.ToString();
                        break;
                    case 4:
                        tmpRuleGrid.dgRecvChn = (iData + 1).ToString();
                        break;
                    case 5:
                        tmpRuleGrid.dgStartNote = iData.ToString();
                        break;
                    case 6:
                        tmpRuleGrid.dgEndNote = iData.ToString();
                        break;
                    case 7:
                        // Both bank fields keep the character itself (char.ToString), not its
                        // code: code 49 becomes "1" here but "49" in the other fields.
                        tmpRuleGrid.dgStartBank = (data.ElementAt(i).ToString());
                        break;
                    case 8:
                        tmpRuleGrid.dgEndBank = (data.ElementAt(i).ToString());
                        break;
                    case 9:
                        tmpRuleGrid.dgFirstOut = (iData.ToString());
                        break;
                    case 10:
                        // Transposition travels as an unsigned byte and is read back as signed:
                        // 253 becomes -3, and 127 stays 127.
                        if (iData > 127)
                        {
                            iData -= 256;
                        }
                        tmpRuleGrid.dgTransposition = (iData.ToString());
                        break;
                    case 11:
                        tmpRuleGrid.dgPlayMode = (iData.ToString());
                        break;
                    default:
                        break;
                }
            }

            // Only one leading ';' is removed: ";;x" becomes ";x", and an empty comment is kept as
            // empty.
            if (comment.Length > 0 && comment.ElementAt(0) == ';')
            {
                comment = comment.Substring(1);
            }

            tmpRuleGrid.dgComment = (comment);

            // Numbering, adding and the limit check all happen together on the dispatcher thread,
            // so the count each row sees includes every earlier row.
            Dispatcher.Invoke(() =>
            {
                // The row number is its 1-based position: with three rows already present, the new
                // row is numbered "4".
                tmpRuleGrid.dgRoutingNumber = (_ViewModel._RoutingTable.Count() + 1).ToString();
                _ViewModel._RoutingTable.Add(tmpRuleGrid.copy());

                if (_ViewModel._RoutingTable.Count >= (int)windladeEnums.EWINDMODUL.E_NROFRULES)
                {
                    _isAllowedToAddRoute = false;
                }
                else
                {
                    _isAllowedToAddRoute = true;
                }
            });
        }

        /// <summary>
        /// Splits the firmware text on '_'. It needs exactly five parts with part 2 equal to 2.
        /// Part 3 sets the capability flags and part 4 must be at least 8. Example: "a_b_2_1_12"
        /// turns extended parameters on and strict note-off support off, makes the global
        /// all-notes-off control visible (12 &gt; 11) and returns OK. A non-numeric part makes
        /// int.Parse throw.
        /// </summary>
        private (bool version_OK, string reasonText) firmwareCheck(string FW)
        {
            string[] arr = FW.Split('_');

            bool ok = false;
            string Reason = "Die Firmware des Moduls ist zu alt.\nBitte installieren Sie eine neuere Firmwareversion.";

            if ((arr.Length == 5) && (int.Parse(arr[2].ToString()) == 2))
            {

                // The capability flags are set even when part 4 then fails the check. A negative
                // part 3 leaves HasExtendedParameters as it was.
                if (int.Parse(arr[3].ToString()) == 0)
                {
                    _ViewModel.HasExtendedParameters = false;
                }
                else if (int.Parse(arr[3].ToString()) >= 1)
                {
                    _ViewModel.HasExtendedParameters = true;
                }
                if (int.Parse(arr[3].ToString()) >= 2)
                {
                    _ViewModel.HasSupportNoteOffStrictRoutingMode = true;
                }
                else
                {
                    _ViewModel.HasSupportNoteOffStrictRoutingMode = false;
                }


                if (int.Parse(arr[4].ToString()) >= 8)
                {
                    if (int.Parse(arr[4].ToString()) > 11)
                    {
                        _ViewModel._GlobalAllNotesOff.Visible = true;
                        return (true, "OK");
                    }
                    else
                    {
                        return (true, "OK");
                    }
                }
            }
            // Reached with false and the German "firmware too old" text when the part count, part
            // 2 or part 4 fails.
            return (ok, Reason);
        }

        /// <summary>
        /// Stores one value on the pipe entry at position pipeNo in _parameterList; a pipe number
        /// past the list's end makes ElementAt throw. The two dynamic modes are cast to EDYNAMIC,
        /// and parameter types not listed are ignored.
        /// </summary>
        private void writeParamToClass(int pipeNo, eWindData paramNo, int value)
        {
            switch (paramNo)
            {
                case eWindData.E_PARAM_AI:
                    _ViewModel._parameterList.ElementAt(pipeNo).pdAi = value;
                    break;
                case eWindData.E_PARAM_TI:
                    _ViewModel._parameterList.ElementAt(pipeNo).pdTi = value;
                    break;
                case eWindData.E_PARAM_AR:
                    _ViewModel._parameterList.ElementAt(pipeNo).pdAr = value;
                    break;
                case eWindData.E_PARAM_TR:
                    _ViewModel._parameterList.ElementAt(pipeNo).pdTr = value;
                    break;
                case eWindData.E_PARAM_AS:
                    _ViewModel._parameterList.ElementAt(pipeNo).pdAs = value;
                    break;
                case eWindData.E_PARAM_TS:
                    _ViewModel._parameterList.ElementAt(pipeNo).pdTs = value;
                    break;
                case eWindData.E_PARAM_AD:
                    _ViewModel._parameterList.ElementAt(pipeNo).pdAd = value;
                    break;
                case eWindData.E_PARAM_TD:
                    _ViewModel._parameterList.ElementAt(pipeNo).pdTd = value;
                    break;
                case eWindData.E_PARAM_STAK:
                    _ViewModel._parameterList.ElementAt(pipeNo).pdStak = value;
                    break;
                case eWindData.E_PARAM_REP:
                    _ViewModel._parameterList.ElementAt(pipeNo).pdRepi = value;
                    break;
                case eWindData.E_PARAM_VELMIN:
                    _ViewModel._parameterList.ElementAt(pipeNo).pdVelMin = value;
                    break;
                case eWindData.E_PARAM_VELMAX:
                    _ViewModel._parameterList.ElementAt(pipeNo).pdVelMax = value;
                    break;
                case eWindData.E_PARAM_DYN_MODE_RAMP:
                    _ViewModel._parameterList.ElementAt(pipeNo).pdRamp = (EDYNAMIC)value;
                    break;
                case eWindData.E_PARAM_DYN_MODE_DAMP:
                    _ViewModel._parameterList.ElementAt(pipeNo).pdDamp = (EDYNAMIC)value;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Joins two characters big-endian into one number: codes 0x01 and 0xF4 give 1*256 + 244 =
        /// 500. With byte-range characters the result lies in 0–65535, and it is never treated as
        /// negative.
        /// </summary>
        private int ConvertDualCharToInt16(char hNib, char lNib)
        {
            return((hNib * 256) + lNib);

        }

        /// <summary>
        /// data[0] is the pipe number as a character code. The extended layout sends amplitudes and
        /// times as two-character values in positions 1–16, then six single-character values in
        /// 17–22 (23 characters). The short layout sends only the amplitudes as pairs, in 1–8, then
        /// ten single characters in 9–18 (19 characters). These lengths must match the Substring
        /// lengths in ParseRxData.
        /// </summary>
        private void getParameterFromString(string data, bool extended)
        {
            int pipeNo = data.ElementAt(0);
            if (extended)
            {
                //4200 02 06 30706838458240110313601500c800c801ff00ff01000000000000001a000000c8003000000000
                // Ai                 Ar          As          Ad                 Ti          Tr         Ts         Td      Stk Repi VMIN VMAX Ram Damp
                writeParamToClass(pipeNo, eWindData.E_PARAM_AI, ConvertDualCharToInt16(data.ElementAt(1), data.ElementAt(2)));
                writeParamToClass(pipeNo, eWindData.E_PARAM_AR, ConvertDualCharToInt16(data.ElementAt(3), data.ElementAt(4)));
                writeParamToClass(pipeNo, eWindData.E_PARAM_AS, ConvertDualCharToInt16(data.ElementAt(5), data.ElementAt(6)));
                writeParamToClass(pipeNo, eWindData.E_PARAM_AD, ConvertDualCharToInt16(data.ElementAt(7), data.ElementAt(8)));

                writeParamToClass(pipeNo, eWindData.E_PARAM_TI, ConvertDualCharToInt16(data.ElementAt(9), data.ElementAt(10)));
                writeParamToClass(pipeNo, eWindData.E_PARAM_TR, ConvertDualCharToInt16(data.ElementAt(11), data.ElementAt(12)));
                writeParamToClass(pipeNo, eWindData.E_PARAM_TS, ConvertDualCharToInt16(data.ElementAt(13), data.ElementAt(14)));
                writeParamToClass(pipeNo, eWindData.E_PARAM_TD, ConvertDualCharToInt16(data.ElementAt(15), data.ElementAt(16)));

                // Single-character fields pass their character code directly, so each is limited
                // to one byte value.
                writeParamToClass(pipeNo, eWindData.E_PARAM_STAK, data.ElementAt(17));
                writeParamToClass(pipeNo, eWindData.E_PARAM_REP, data.ElementAt(18));
                writeParamToClass(pipeNo, eWindData.E_PARAM_VELMIN, data.ElementAt(19));
                writeParamToClass(pipeNo, eWindData.E_PARAM_VELMAX, data.ElementAt(20));
                writeParamToClass(pipeNo, eWindData.E_PARAM_DYN_MODE_RAMP, data.ElementAt(21));
                writeParamToClass(pipeNo, eWindData.E_PARAM_DYN_MODE_DAMP, data.ElementAt(22));
            }
            else
            {
                //4200 02 06 3070 68 2020 1020 3370 6810 89 13 00 c8 00 c8 01 ff 00 ff 01 00 00 00 00 00 00 00 1a 00 00 00 c8 00 30 00 00
                // Ai            Ar       As            Ad       Ti     Tr       Ts       Td     Stk Repi VMIN VMAX Ram Damp
                // 00 01 04 3028 2438 4238 3338 2240 1840 2000 2000 08 02 03 0c 0c 00 00 00 00 0100 1800 0000 00 00 00 00 02 00 08
                writeParamToClass(pipeNo, eWindData.E_PARAM_AI, ConvertDualCharToInt16(data.ElementAt(1), data.ElementAt(2)));
                writeParamToClass(pipeNo, eWindData.E_PARAM_AR, ConvertDualCharToInt16(data.ElementAt(3), data.ElementAt(4)));
                writeParamToClass(pipeNo, eWindData.E_PARAM_AS, ConvertDualCharToInt16(data.ElementAt(5), data.ElementAt(6)));
                writeParamToClass(pipeNo, eWindData.E_PARAM_AD, ConvertDualCharToInt16(data.ElementAt(7), data.ElementAt(8)));

                // In the short layout the four times are single characters, so they cannot exceed
                // one byte value here.
                writeParamToClass(pipeNo, eWindData.E_PARAM_TI, data.ElementAt(9));
                writeParamToClass(pipeNo, eWindData.E_PARAM_TR, data.ElementAt(10));
                writeParamToClass(pipeNo, eWindData.E_PARAM_TS, data.ElementAt(11));
                writeParamToClass(pipeNo, eWindData.E_PARAM_TD, data.ElementAt(12));

                writeParamToClass(pipeNo, eWindData.E_PARAM_STAK, data.ElementAt(13));
                writeParamToClass(pipeNo, eWindData.E_PARAM_REP, data.ElementAt(14));
                writeParamToClass(pipeNo, eWindData.E_PARAM_VELMIN, data.ElementAt(15));
                writeParamToClass(pipeNo, eWindData.E_PARAM_VELMAX, data.ElementAt(16));
                writeParamToClass(pipeNo, eWindData.E_PARAM_DYN_MODE_RAMP, data.ElementAt(17));
                writeParamToClass(pipeNo, eWindData.E_PARAM_DYN_MODE_DAMP, data.ElementAt(18));
            }
        }

        /// <summary>
        /// Copies bits 0–7 of iData into A–H, bit 0 into A; every flag is written, cleared ones
        /// included. Example: 0x05 sets A and C true and B, D–H false. Bits above 7 are ignored.
        /// </summary>
        private void getBoolPropFromInt32(boolProperty data, int iData)
        {
            for (int i = 0; i < 8; i++)
            {
                if ((iData & (1 << i)) > 0)
                {
                    switch (i)
                    {
                        case 0:
                            data.A = true;
                            break;
                        case 1:
                            data.B = true;
                            break;
                        case 2:
                            data.C = true;
                            break;
                        case 3:
                            data.D = true;
                            break;
                        case 4:
                            data.E = true;
                            break;
                        case 5:
                            data.F = true;
                            break;
                        case 6:
                            data.G = true;
                            break;
                        case 7:
                            data.H = true;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    switch (i)
                    {
                        case 0:
                            data.A = false;
                            break;
                        case 1:
                            data.B = false;
                            break;
                        case 2:
                            data.C = false;
                            break;
                        case 3:
                            data.D = false;
                            break;
                        case 4:
                            data.E = false;
                            break;
                        case 5:
                            data.F = false;
                            break;
                        case 6:
                            data.G = false;
                            break;
                        case 7:
                            data.H = false;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Splits data into eight 4-bit fields, the lowest into A: field i is (data &gt;&gt; 4i)
        /// &amp; 15. Example: 33 = 0x21 gives A = 1, B = 2 and C–H = 0.
        /// </summary>
        private void getModusFromInt32(int data)
        {
            int rslt = 0;
            for (int i = 0; i < 8; i++)
            {
                rslt = ((15 << i * 4) & data);
                rslt >>= i * 4;
                switch (i)
                {
                    case 0:
                        _ViewModel._modus.A = (EMODUS)rslt;
                        break;
                    case 1:
                        _ViewModel._modus.B = (EMODUS)rslt;
                        break;
                    case 2:
                        _ViewModel._modus.C = (EMODUS)rslt;
                        break;
                    case 3:
                        _ViewModel._modus.D = (EMODUS)rslt;
                        break;
                    case 4:
                        _ViewModel._modus.E = (EMODUS)rslt;
                        break;
                    case 5:
                        _ViewModel._modus.F = (EMODUS)rslt;
                        break;
                    case 6:
                        _ViewModel._modus.G = (EMODUS)rslt;
                        break;
                    case 7:
                        _ViewModel._modus.H = (EMODUS)rslt;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the first eight characters of strRaw into thcA–thcH in order; strRaw needs at
        /// least eight characters or ElementAt throws.
        /// </summary>
        private void getThcFromString(string strRaw, thc data)
        {
            for (int i = 0; i < 8; i++)
            {
                switch (i)
                {
                    case 0:
                        data.thcA = strRaw.ElementAt(0);
                        break;
                    case 1:
                        data.thcB = strRaw.ElementAt(1);
                        break;
                    case 2:
                        data.thcC = strRaw.ElementAt(2);
                        break;
                    case 3:
                        data.thcD = strRaw.ElementAt(3);
                        break;
                    case 4:
                        data.thcE = strRaw.ElementAt(4);
                        break;
                    case 5:
                        data.thcF = strRaw.ElementAt(5);
                        break;
                    case 6:
                        data.thcG = strRaw.ElementAt(6);
                        break;
                    case 7:
                        data.thcH = strRaw.ElementAt(7);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the text form of a note report, "pipe;velocity;hp" in decimal, for example
        /// "10;100;300". Fewer than three fields or a non-numeric field throws. The branches match
        /// OnPipePlayed, except that follow mode also refreshes visibility by mode.
        /// </summary>
        private void pipePlayed(string data)
        {
            string[] arr = data.Split(';');
            int pipeNo = int.Parse(arr.ElementAt(0));
            int velo = int.Parse(arr.ElementAt(1));
            int hp = int.Parse(arr.ElementAt(2));
            if (_ViewModel._update.calibrationChirpStatus)
            {
                this.Dispatcher.Invoke(() =>
                {
                    _ViewModel._data._network.CurrentPipe = pipeNo;
                    _ViewModel._para.pdAr = hp;
                    _ViewModel._velo.playedPipe = pipeNo;
                    _ViewModel._text.setNumber(pipeNo);
                });

            }
            else if (_ViewModel._followOut.A)
            {
                this.Dispatcher.Invoke(() =>
                {
                    _ViewModel._text.setNumber(pipeNo);
                    _ViewModel._velo.playedVel = velo;
                    _ViewModel._velo.playedPipe = pipeNo;
                    _ViewModel._data._network.CurrentPipe = pipeNo;
                    _ViewModel.changeVisibilityBasedOnModus();
                });
            }
            else
            {
                this.Dispatcher.Invoke(() =>
                {
                    _ViewModel._velo.playedVel = velo;
                    _ViewModel._velo.playedPipe = pipeNo;
                });
            }
        }

        /// <summary>
        /// Empties the network receive queue. In each packet, character 1 is the type code (cast to
        /// eWindData) and the payload starts at index 2; packets of two characters or fewer are
        /// dropped. The result is true unless the last note report handled in this pass came while
        /// the control was hidden. WindNetwork_Data uses it to decide whether to refresh tab
        /// visibility.
        /// </summary>
        private bool ParseRxData()
        {
            bool retVal = true;
            while (_ViewModel._NetWork.hasDataRx())
            {
                string data = _ViewModel._NetWork.getData();
                if (data.Length > 2)
                {
                    eWindData paramType = (eWindData)(data.ElementAt(1));
                    switch (paramType)
                    {
                        case eWindData.E_PARAM_ALL_SINGLE_PIPE: // read PipeParameter
                            if (_ViewModel.HasExtendedParameters)
                            {
                                // The payload length follows HasExtendedParameters, which
                                // firmwareCheck sets, so the firmware reply has to be handled
                                // before pipe parameter replies to be decoded with the right
                                // layout.
                                data = data.Substring(2, 23);// Index 2 = Pipe number 00-5F + char 12-34
                            }
                            else
                            {
                                data = data.Substring(2, 19); // Index 2 = paramType + paramNo
                            }
                            getParameterFromString(data, _ViewModel.HasExtendedParameters);
                            break;

                        case eWindData.E_PARAM_DYN_MODE_RAMP:
                            data = data.Substring(2, 2); // Index 2 = paramType + paramNo
                            // Payload: character 0 is the pipe index and character 1 the mode,
                            // both taken as character codes.
                            _ViewModel._parameterList.ElementAt((int)data.ElementAt(0)).pdRamp = (EDYNAMIC)data.ElementAt(1);
                            break;
                        case eWindData.E_PARAM_DYN_MODE_DAMP:
                            data = data.Substring(2, 2); // Index 2 = paramType + paramNo
                            _ViewModel._parameterList.ElementAt((int)data.ElementAt(0)).pdDamp = (EDYNAMIC)data.ElementAt(1);
                            break;

                        case eWindData.E_NOTE_PLAYED: // actual pipe playing
                            // Note reports that arrive while the tab is hidden are dropped, and
                            // the false result skips the visibility refresh for this pass.
                            if (IsVisible)
                            {
                                // Twelve characters of "pipe;velocity;hp" text are handed to
                                // pipePlayed.
                                data = data.Substring(2, 12);
                                pipePlayed(data);
                                retVal = true;
                            }
                            else
                            {
                                retVal = false;
                            }
                            break;
                        case eWindData.E_CONFIG_THC:
                            data = data.Substring(2, 8);
                            getThcFromString(data, _ViewModel._thc);
                            break;
                        case eWindData.E_CONFIG_ALLNOTESOFF:
                            data = data.Substring(2, 1);
                            // The single character converts to its code, and its low 8 bits become
                            // the eight flags.
                            getBoolPropFromInt32(_ViewModel._ano, data.ElementAt(0));
                            break;
                        case eWindData.E_CONFIG_MODUS:
                            data = data.Substring(2, 11);
                            // The modes arrive as 11 characters of decimal text holding the packed
                            // 4-bit fields.
                            getModusFromInt32(int.Parse(data));
                            break;
                        case eWindData.E_CONFIG_NOTESTRICT:
                            data = data.Substring(2, 1);
                            getBoolPropFromInt32(_ViewModel._nOffS, data.ElementAt(0));
                            break;
                        case eWindData.E_CONFIG_FIRMWARE:
                            data = data.Remove(0, 2);
                            // Keeps the text up to the first NUL; if there is none, IndexOf
                            // returns -1 and Substring throws.
                            data = data.Substring(0, data.IndexOf('\0'));
                            string reasonText = "";
                            bool firmwareIsOk = false;

                            (bool version_OK, string reasonText) tmp = firmwareCheck(data);
                            firmwareIsOk = tmp.version_OK;
                            reasonText = tmp.reasonText;

                            // A rejected firmware shows the reason, closes the connection and
                            // leaves the loop, so packets still queued are not read in this pass.
                            if (!firmwareIsOk)
                            {
                                MessageBox.Show(reasonText, "Firmware", MessageBoxButton.OK, MessageBoxImage.Error);
                                disConnect();
                                return retVal;
                            }
                            _ViewModel._text.Firmware = data;

                            break;
                        case eWindData.E_CONFIG_MIDI_CHN:
                            data = data.Substring(2, 1);
                            // Channels arrive 0-based and are shown 1-based, as in the routing
                            // rows: code 0 is shown as "1".
                            int Channel = data.ElementAt(0);
                            Channel++;
                            _ViewModel._uniDecoderMode.dgRecvChn = Channel.ToString();
                            break;
                        case eWindData.E_CONFIG_FIRST_NOTE:
                            data = data.Substring(2, 1);
                            int Note = data.ElementAt(0);
                            _ViewModel._uniDecoderMode.dgStartNote = Note.ToString();
                            break;
                        case eWindData.E_CONFIG_PLYMODE_PITCH:
                            data = data.Substring(2, 1);
                            int play = data.ElementAt(0);
                            _ViewModel._uniDecoderMode.dgPlayMode = play.ToString();
                            break;
                        case eWindData.E_RULES_ALL:
                            // The rule fields are data[2..13], which rulesDataBlockToRouteGrid
                            // reads as its first 12 characters. The comment starts at index 14 and
                            // ends at the first NUL. Example: type, then 12 field bytes, then
                            // ";abc\0" gives the comment "abc". The tail appended to rules lies
                            // beyond the 12 characters that are read.
                            string rules = data.Substring(2, 13);
                            data = data.Substring(14);
                            string comment = data.Substring(0, data.IndexOf('\0'));
                            rules += data;

                            rulesDataBlockToRouteGrid(rules, comment);
                            break;
                        case eWindData.E_RULES_PROJECT_NO:
                            // Text fields end at the first NUL: a NUL at index 7 keeps characters
                            // 2–6. Without a NUL, the length becomes -3 and Substring throws.
                            data = data.Substring(2, data.IndexOf('\0') - 2);
                            _ViewModel._projectNo.Text = data;
                            break;
                        case eWindData.E_RULES_ROUTING_VERS:
                            data = data.Substring(2, data.IndexOf('\0') - 2);
                            _ViewModel._routingVersion.Text = data;
                            break;
                        case eWindData.E_RULES_MODUL_CHESTNAME:
                            data = data.Substring(2, data.IndexOf('\0') - 2);
                            _ViewModel._chestName.Text = data;
                            _ViewModel._text.BoardName = data;
                            break;
                        case eWindData.E_RULES_HAS_VALID_ROUTINGS:
                            data = data.Substring(2, data.IndexOf('\0') - 2);
                            // Warns only for hex switch settings 7 and 8, which relies on the
                            // E_HEX_SW reply having been parsed first; Connect requests it first.
                            // Any culture other than exactly "de-DE" gets the English text.
                            if ((int.Parse(data) != 1) && ((_ViewModel._modulHexSW == 7) || (_ViewModel._modulHexSW == 8)))
                            {
                                string headline;
                                string message;
                                switch (Thread.CurrentThread.CurrentUICulture.ToString())
                                {
                                    case "de-DE":
                                        message = "Die Routing-Tabelle enthält ungültige Einträge. Bitte im Routing-Fenster Regeln vom Modul herunterladen und markierte Fehler korrigieren.";
                                        headline = "Regel";
                                        break;
                                    case "en":
                                    default:
                                        message = "The routing table contains invalid entries. Please download rules from the module in the routing window and correct marked errors.";
                                        headline = "Rule";
                                        break;

                                }
                                MessageBox.Show(message, headline, MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            break;
                        case eWindData.E_HEX_SW:
                            data = data.Substring(2, 2);
                            // Two decimal digits; setting 8 turns on _extMidi.A and any other
                            // value turns it off.
                            _ViewModel._modulHexSW = int.Parse(data);
                            if (_ViewModel._modulHexSW == 8)
                            {
                                _ViewModel._extMidi.A = true;
                            }
                            else
                            {
                                _ViewModel._extMidi.A = false;
                            }
                            break;
                        case eWindData.E_GLOBALALLNOTESOFF:
                            data = data.Substring(2, 2);
                            // Only '1' in the first payload character counts as active; any other
                            // character means inactive.
                            if (data.ElementAt(0) == '1')
                            {
                                _ViewModel._GlobalAllNotesOff.Selected = ERESETALLNOTESOFF.ACTIVE;
                            }
                            else
                            {
                                _ViewModel._GlobalAllNotesOff.Selected = ERESETALLNOTESOFF.INACTIVE;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return retVal;
        }
        #endregion // Communication_Rx

        /// <summary>
        /// Resets tabs A, F, G and H to visible and B–E to hidden, then widens or narrows the set
        /// for hex switch settings 4–8; any other setting keeps the defaults. Example: setting 7
        /// with strict note-off support shows A, B, C, F and G and hides D, E and H.
        /// </summary>
        private void changeVisibiltyBasedOnHexSwitch()
        {
            _ViewModel._tabVisible.A = true;
            _ViewModel._tabVisible.B = false;
            _ViewModel._tabVisible.C = false;
            _ViewModel._tabVisible.D = false;
            _ViewModel._tabVisible.E = false;
            _ViewModel._tabVisible.F = true;
            _ViewModel._tabVisible.G = true;
            _ViewModel._tabVisible.H = true; // Alle Notes out !

            switch (_ViewModel._modulHexSW)
            {
                case 4:
                    _ViewModel._tabVisible.F = false;
                    break;
                case 5:
                    _ViewModel._tabVisible.B = true;
                    _ViewModel._tabVisible.E = true;
                    _ViewModel._tabVisible.F = true;
                    break;
                case 6:
                    _ViewModel._tabVisible.B = true;
                    _ViewModel._tabVisible.D = true;
                    _ViewModel._tabVisible.E = true;
                    _ViewModel._tabVisible.F = true;
                    break;
                case 7:
                    _ViewModel._tabVisible.B = true;
                    _ViewModel._tabVisible.C = true;
                    _ViewModel._tabVisible.F = true;
                    if (_ViewModel.HasSupportNoteOffStrictRoutingMode)
                    {
                        _ViewModel._tabVisible.G = true;
                    }
                    else
                    {
                        _ViewModel._tabVisible.G = false;
                    }
                    _ViewModel._tabVisible.H = false; // Alle Notes out !
                    break;
                case 8:
                    _ViewModel._tabVisible.B = true;
                    _ViewModel._tabVisible.C = true;
                    _ViewModel._tabVisible.F = true;
                    if (_ViewModel.HasSupportNoteOffStrictRoutingMode)
                    {
                        _ViewModel._tabVisible.G = true;
                    }
                    else
                    {
                        _ViewModel._tabVisible.G = false;
                    }
                    _ViewModel._tabVisible.H = false; // Alle Notes out !
                    break;
                default:
                    break;

            }
        }

        #region Traffic_Modul

        /// <summary>
        /// While connected, writes zero to note reporting, calibration, pipe selection and
        /// mute/solo, waits 200 ms, then closes. The second 200 ms wait runs in every case, so a
        /// call blocks its thread for 200 to 400 ms.
        /// </summary>
        private void disConnect()
        {
            if (_ViewModel._NetWork.IsConnected)
            {
                _ViewModel._NetWork.dataTransfer(eWindData.E_NOTE_PLAYED, 'W', 0, 0, 0, 0, 5);
                _ViewModel._NetWork.dataTransfer(eWindData.E_CALIB_ALL_ACTIVE, 'W', 0, 0, 0, 0, 5);
                _ViewModel._NetWork.dataTransfer(eWindData.E_PIPE_NO, 'W', 0, 0, 0, 0, 5);
                _ViewModel._NetWork.dataTransfer(eWindData.E_RULES_MUTE_AND_SOLO_ACTIVE, 'W', 0, 0, 0, 0, 5);
                Thread.Sleep(200);
                _ViewModel._NetWork.disconnect();
            }
            Thread.Sleep(200);
        }

        /// <summary>
        /// Branches on the status text. "RX" means a whole line was received; "connection
        /// established" is ignored; the closed, failed and lost texts are each handled; any other
        /// text containing "TX" is upload progress.
        /// </summary>
        void WindNetwork_Data(object sender, AlertEventArgs e)
        {
            // Only update UI when received whole line
            if (string.Equals(e.uuiData.ToString(), "RX"))
            {
                // The tab visibility is refreshed only when the pass did not drop a note report.
                if (ParseRxData())
                {

                    changeVisibiltyBasedOnHexSwitch();

                }
            }
            else if (!string.Equals(e.uuiData.ToString(), "connection established"))
            {
                if (string.Equals(e.uuiData.ToString(), "connection closed"))
                {
                    disConnect();
                    // disConnect closes only while IsConnected is true; this call runs either way.
                    _ViewModel._NetWork.disconnect();
                }
                else if (string.Equals(e.uuiData.ToString(), "connection failed"))
                {
                    // A forced reset suppresses exactly one failed or lost notification and then
                    // clears the flag, so the next one is reported again.
                    if (!_ViewModel.IsForcedReset)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            RoutedEventArgs args = new RoutedEventArgs(EventConnectionFailed, _ViewModel);
                            RaiseEvent(args);
                        });
                    }
                    else
                    {
                        _ViewModel.IsForcedReset = false;
                    }
                }
                else if (string.Equals(e.uuiData.ToString(), "connection lost"))
                {
                    if (!_ViewModel.IsForcedReset)
                    {
                        // Disconnecting first clears IsConnected, which the main window checks to
                        // close this module's tab.
                        _ViewModel._NetWork.disconnect();
                        Dispatcher.Invoke(() =>
                        {
                            RoutedEventArgs args = new RoutedEventArgs(EventConnectionLost, _ViewModel);
                            RaiseEvent(args);
                        });
                    }
                    else
                    {
                        _ViewModel.IsForcedReset = false;
                    }
                }
                else if (e.uuiData.ToString().Contains("TX")) // Parse Update Progress
                {
                    // Expected format: TX;<HexFile size>;<Bytes written so far>.
                    string[] pos = e.uuiData.ToString().Split(';');
                    // A progress text with missing or non-numeric parts is silently ignored,
                    // leaving the bar unchanged.
                    try
                    {
                        int max = int.Parse(pos[1]);
                        int progress = int.Parse(pos[2]);

                        this.Dispatcher.Invoke(() =>
                        {
                            _ViewModel._update.ProgressBarMaximum = max;
                            _ViewModel._update.ProgressBarValue = progress;
                        });
                    }
                    catch (System.Exception) { }
                }
            }
        }

        /// <summary>
        /// "Grid Row Correct" recomputes the red routing flag over all rows: it clears only when no
        /// row reports HasErrors. Example: with three rows where the second has errors, the flag is
        /// set. Any other name except the three excluded ones sets the flag outright. Setting the
        /// flag also sets _routingsSynced.A.
        /// </summary>
        private void gridDataChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.ToString() == "Grid Row Correct")
            {
                bool noErrorInRoute = true;
                for (int i = 0; i < _ViewModel._RoutingTable.Count; i++)
                {
                    noErrorInRoute = noErrorInRoute && !_ViewModel._RoutingTable.ElementAt(i).HasErrors;
                }
                if (noErrorInRoute)
                {
                    _ViewModel._update.RedFlagRouting = false;
                }
                else
                {
                    _ViewModel._update.RedFlagRouting = true;
                    _ViewModel._routingsSynced.A = true;
                }
            }
            else if ((e.PropertyName.ToString() != "Error removed") && (e.PropertyName.ToString() != "Grid Data changed") && (e.PropertyName.ToString() != "dgRoutingNumber"))
            {
                _ViewModel._update.RedFlagRouting = true;
                _ViewModel._routingsSynced.A = true;
            }
        }

        /// <summary>
        /// Connects synchronously on the calling thread. On success two unawaited tasks start: one
        /// sends the read requests, the other announces the connection and, after 777 ms, marks the
        /// view model connected and selects pipe 0. Neither task waits for the other.
        /// </summary>
        private void Connect(string ipAddr)
        {
            try
            {
                _ViewModel._NetWork.connect(ipAddr);

                if (_ViewModel._NetWork.IsConnected)
                {
                    // Cleared before any replies arrive, so rows added from E_RULES_ALL packets
                    // are numbered from 1 again.
                    _ViewModel._RoutingTable.Clear();
                    Task.Run(() =>
                    {
                        // The hex switch is requested before the valid-routings flag, which
                        // ParseRxData checks against it. The firmware is requested before the
                        // per-pipe parameters, whose payload length depends on the firmware's
                        // capability flags.
                        _ViewModel._NetWork.dataTransfer(eWindData.E_HEX_SW, 'R', 0, 0, 0, 0, 10);
                        _ViewModel._NetWork.dataTransfer(eWindData.E_CONFIG_FIRMWARE, 'R', 0, 0, 0, 0, 10);
                        _ViewModel._NetWork.dataTransfer(eWindData.E_CONFIG_MODUS, 'R', 0, 0, 0, 0, 10);
                        _ViewModel._NetWork.dataTransfer(eWindData.E_RULES_PROJECT_NO, 'R', 0, 0, 0, 0, 10);
                        _ViewModel._NetWork.dataTransfer(eWindData.E_GLOBALALLNOTESOFF, 'R', 0, 0, 0, 0, 10);

                        _ViewModel._NetWork.dataTransfer(eWindData.E_RULES_ROUTING_VERS, 'R', 0, 0, 0, 0, 10);
                        _ViewModel._NetWork.dataTransfer(eWindData.E_RULES_MODUL_CHESTNAME, 'R', 0, 0, 0, 0, 10);
                        _ViewModel._NetWork.dataTransfer(eWindData.E_RULES_HAS_VALID_ROUTINGS, 'R', 0, 0, 0, 0, 10);

                        _ViewModel._NetWork.dataTransfer(eWindData.E_CONFIG_MIDI_CHN, 'R', 0, 0, 0, 0, 10);
                        _ViewModel._NetWork.dataTransfer(eWindData.E_CONFIG_FIRST_NOTE, 'R', 0, 0, 0, 0, 10);
                        _ViewModel._NetWork.dataTransfer(eWindData.E_CONFIG_PLYMODE_PITCH, 'R', 0, 0, 0, 0, 10);

                        
                        _ViewModel._NetWork.dataTransfer(eWindData.E_CONFIG_NOTESTRICT, 'R', 0, 0, 0, 0, 10);
                        _ViewModel._NetWork.dataTransfer(eWindData.E_CONFIG_ALLNOTESOFF, 'R', 0, 0, 0, 0, 10);
                        _ViewModel._NetWork.dataTransfer(eWindData.E_CONFIG_THC, 'R', 0, 0, 0, 0, 10); 

                        // One parameter request per pipe: the pipe index goes in the fourth
                        // argument, from 0 to E_WNROFPIPES - 1.
                        for (int i = 0; i < (int)windladeEnums.EWINDMODUL.E_WNROFPIPES; i++)
                        {
                            _ViewModel._NetWork.dataTransfer(eWindData.E_PARAM_ALL_SINGLE_PIPE, 'R', i, 0, 0, 0, 10);
                        }

                        _ViewModel._data._network.CurrentPipe = 0;
                    });

                    Task.Run(() =>
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            RoutedEventArgs args = new RoutedEventArgs(EventConnectionEstablished, _ViewModel);
                            RaiseEvent(args);
                        });

                        // The 777 ms wait is not tied to the replies, so the view may select pipe
                        // 0 before its parameters have arrived.
                        Thread.Sleep(777);
                        _ViewModel._update.isConnected = true;
                        _ViewModel._text.setNumber(0);
                        setParamDataContext(_ViewModel._data._network.CurrentPipe);
                        _ViewModel.changeVisibilityBasedOnModus();
                    });
                }
                else
                {
                    // When the socket did not open, EventConnectionFailed is raised 200 ms later
                    // on the dispatcher thread.
                    Task.Run(() =>
                    {
                        Thread.Sleep(200);

                        this.Dispatcher.Invoke(() =>
                        {
                            RoutedEventArgs args = new RoutedEventArgs(EventConnectionFailed, _ViewModel);
                            RaiseEvent(args);
                        });
                    });

                }
            }
            catch (Exception exp)
            {
                // An exception only logs and closes the network object; no routed event is raised
                // on this path.
                Console.WriteLine("Port tested - it's not open. Exception: " + exp.Message);
                _ViewModel._NetWork.disconnect();
            }
        }

        #endregion // Traffic_Modul

        /// <summary>
        /// Event wenn am Slider der Wert verändert wird.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The twelve parameter sliders share this handler; the slider's Tag tells them apart.
            WindGUIv4.LOGIC.ModulViewModel Modul = (WindGUIv4.LOGIC.ModulViewModel)this.DataContext;
            // Takes the view model from DataContext rather than _ViewModel; the IP constructor
            // sets both to the same object.
            Modul.ExecuteCmdSlider(sender);
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Leaving tab 2 stops every calibration mode and tells the module to stop its
            // calibration output; leaving tab 3 switches solo/mute off, and coming back switches
            // the chosen solo or mute on again.
            if (_TabView.SelectedIndex != 2)
            {
                _ViewModel._update.calibrationTonStatus = false;
                _ViewModel._update.calibrationChirpStatus = false;
                _ViewModel._update.calibrationChirpAuto = false;

                // These writes are sent on every selection change that lands on a tab other than
                // 2, even when calibration was already off.
                _ViewModel._NetWork.dataTransfer(eWindData.E_PIPE_NO, 'W', 0, 0, 0, 0, 5);
                _ViewModel._NetWork.dataTransfer(eWindData.E_CALIB_ALL_ACTIVE, 'W', 0, 0, 0, 0, 5);
            }
            if (_TabView.SelectedIndex != 3)
            {
                if (_ViewModel._update.isSoloMute)
                {
                    _ViewModel._update.isSoloMute = false;
                    _ViewModel._NetWork.dataTransfer(eWindData.E_RULES_MUTE_AND_SOLO_ACTIVE, 'W', 0, 0, 0, 0, 5);
                }
            }
            else if (_ViewModel._SoloMute.Selected != ESOLOMUTE.E_DEACTIVE)
            {
                // The solo or mute choice kept in _SoloMute is applied again on entering tab 3;
                // ExecuteCmdSoloMute gets null as its parameter.
                _ViewModel.ExecuteCmdSoloMute(null);
            }
            if (_TabView.SelectedIndex != 0)
            {
                // Adding settings is disabled on any tab other than 0; nothing here enables it
                // again.
                _ViewModel.CanAddSettings = false;
            }
            _ViewModel._copySettings.setNumber(-1);
            // Marking the event handled keeps this SelectionChanged from bubbling on to ancestor
            // elements.
            e.Handled = true;
        }

        #endregion // Methods
    }
}
