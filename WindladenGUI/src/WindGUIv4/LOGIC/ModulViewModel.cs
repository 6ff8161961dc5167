/*
 * Binds one networked module to a WPF view: it keeps a per-pipe parameter list, a routing table,
 * per-bank modes and flags, and calibration state, raises PropertyChanged for bindings, and turns
 * each ICommand into dataTransfer calls on _NetWork. InitCommands pairs every command with a
 * CanExecute method, and most of those read the shared statusUpdate in _update, so the connection,
 * calibration and solo/mute flags decide what the view can do. Pipe commands first change
 * _parameterList, then send the new values, then call updateView so that _para is read again. The
 * copy commands store clones and raise their own events with a message string, and the matching
 * insert commands apply those clones later. Slider visibility follows the current bank's mode
 * through changeVisibilityBasedOnModus, which several commands call after sending.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.IO;
using WindladenGUI.LOGIC;
using WindGUIv4.LOGIC;
using WindGUIv4;
using ClassWindNet;
using System.Windows.Controls;
using WindGUIv4.UTILITIES;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Threading;
using WindGUIv4.VIEWS;

namespace WindGUIv4.LOGIC
{
    /// <summary>
    /// Every bound property raises PropertyChanged with its own name as a literal string, so
    /// renaming a property also means changing that string in its setter.
    /// </summary>
    public class ModulViewModel : INotifyPropertyChanged
    {
        //****************************************************************************
        // Properties
        //****************************************************************************

        #region PROPERTIES

        /// <summary>
        /// A few member to support notfication property changed
        /// </summary>
        /// 
        private bool _isMode9;
        /// <summary>
        /// Index into _parameterList that _para reads. Only updateView and the constructors set it,
        /// so it can differ from _data._network.CurrentPipe until updateView runs for that pipe.
        /// </summary>
        private int _currentNo;
        /// <summary>
        /// Backing value of _calibrationTon. Both constructors start it at 60, and the calibration
        /// commands divide or offset it before sending.
        /// </summary>
        private int _calibTon;
        private paramDataSet _privateCopySet;
        private ruleDataGrid _privateMod;
        private statusUpdate _privateUpdate;
        private bankAndPipeStr _privateText;
        /// <summary>
        /// Backing object of _copySettings, which records the source pipe and module of a parameter
        /// copy and which groups and ISRD values the copy commands take over.
        /// </summary>
        private copyPipeSettings _copiedSets;
        private IpGridData _pIpData;
        private ConfigurationPageData _pageSettings;
        private CopyInformation _copyInfo;

        /// <summary>
        /// A few member to handle copy and inserting of ISRD setting to the module
        /// </summary>
        public IList<paramDataSet> _parameterList;
        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangedEventHandler EventConnectionLostEvent;
        public event PropertyChangedEventHandler CommandDisconnectEvent;
        /// <summary>
        /// These events reuse PropertyChangedEventHandler to carry a message. The PropertyName of
        /// their arguments holds a text such as "DISCONNECT", "Copied" or a prefix plus the module
        /// address, not the name of a property.
        /// </summary>
        public event PropertyChangedEventHandler CommandTryConnectEvent;
        public event PropertyChangedEventHandler CommandCopyRoutesEvent;
        public event PropertyChangedEventHandler CommandCopySettingsEvent;
        public event PropertyChangedEventHandler CommandConfigCopyEvent;

        #endregion

        /// <summary>
        /// Only the exact culture name "de-DE" selects German. "en", "en-US", "de-AT" and every
        /// other name fall through to English, unlike several dialogs below whose default branch is
        /// German.
        /// </summary>
        public void SetLanguageText(ref string destination, string textEnglish, string textGerman)
        {
            switch (Thread.CurrentThread.CurrentUICulture.ToString())
            {
                case "de-DE":
                    destination = textGerman;
                    break;
                case "en":
                    destination = textEnglish;
                    break;
                default:
                    destination = textEnglish;
                    break;
            }

        }
        /// <summary>
        /// Text of the module's COMMENT.txt. DownloadFile fills it and UploadFile sends its current
        /// value, so edits made in the comment window exist only here until a save succeeds.
        /// </summary>
        public string CommentText 
        {
            get
            {
                return _StrCommentText;
            }
            set
            {
                _StrCommentText = value;
                PropertyChanged(this, new PropertyChangedEventArgs("CommentText"));
            }
        }
        /// <summary>
        /// True while the routing table holds fewer than E_NROFRULES rows. addRules,
        /// deleteSelectedRoutings and loadRules recompute it after changing the table, and it gates
        /// adding, duplicating and creating routes.
        /// </summary>
        private bool _allowToAddRoute = true;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, so setting the same value
        /// twice does not refresh bindings.
        /// </summary>
        public bool IsInMode9 
        {
            get
            {
                return _isMode9;
            }
            set
            {
                if(_isMode9 != value)
                {
                    _isMode9 = value;
                    OnPropertyChanged("IsInMode9");
                }
            }
        }
        /// <summary>
        /// Holds the module address in IpModulInfo. That address builds the FTP address of the
        /// comment file and labels copies made from this module.
        /// </summary>
        public IpGridData _ipData
        {
            get
            {
                return _pIpData;
            }
            set
            {
                if (_pIpData != value)
                {
                    _pIpData = value;
                    OnPropertyChanged("_ipData");
                }
            }
        }
        /// <summary>
        /// Placeholder shown until DownloadFile has read the module's comment file.
        /// </summary>
        private string _StrCommentText = "Noch kein Kommentar";
        #region COMMANDS
        /// <summary>
        /// Set once by InitCommands, each pairing an Execute method of this class with a CanExecute
        /// method.
        /// </summary>
        public ICommand CommandDisConnect { get; set; }
        public ICommand CommandSettingsExport { get; set; }
        public ICommand CommandSettingsImport { get; set; }
        public ICommand CommandModulReset { get; set; }
        public ICommand CommandModulSave { get; set; }
        public ICommand CommandServiceRouteOnOff { get; set; }
        public ICommand CommandDynamicOnOff { get; set; }
        public ICommand CommandSettingsCopy { get; set; }
        public ICommand CommandCopyToAllPipe { get; set; }
        public ICommand CommandCopyToBank { get; set; }
        public ICommand CommandCopyToSinglePipe { get; set; }
        public ICommand CommandPrevNext { get; set; }
        public ICommand CommandSlider { get; set; }
        public ICommand CommandDynamicFunc { get; set; }
        public ICommand CommandModus { get; set; }
        public ICommand CommandAno { get; set; }
        public ICommand CommandNoffS { get; set; }
        public ICommand CommandGlobalAllNotesOff { get; set; }
        public ICommand CommandCalibTonMode { get; set; }
        public ICommand CommandCalibTon { get; set; }
        public ICommand CommandCalibSetThc { get; set; }
        public ICommand CommandCalibSetRepStak { get; set; }

        public ICommand CommandCalibChirpAutoMode { get; set; }
        public ICommand CommandCalibSetChirpSingle { get; set; }
        public ICommand CommandCalibSetChirpBank { get; set; }
        public ICommand CommandRoutingCtrl { get; set; }

        public ICommand CommandCalibChirpManual { get; set; }
        public ICommand CommandCalibSetIParamSingle { get; set; }
        public ICommand CommandCalibSetIParamBank { get; set; }
        public ICommand CommandRouteImport { get; set; }
        public ICommand CommandRouteExport { get; set; }
        public ICommand CommandSoloMute { get; set; }
        public ICommand CommandRouteAdd { get; set; }
        public ICommand CommandRouteNew { get; set; }
        public ICommand CommandOpenCommandFile { get; set; }
        public ICommand CommandCmdFileSave { get; set; }
        public ICommand CommandCmdFileAbort { get; set; }
        public ICommand CommandRouteDelete { get; set; }
        public ICommand CommandRouteCopy { get; set; }
        public ICommand CommandRouteDuplicate { get; set; }
        public ICommand CommandRouteUpload { get; set; }
        public ICommand CommandRouteDownload { get; set; }
        public ICommand CommandRouteDescription { get; set; }
        public ICommand CommandGridCheckBox { get; set; }
        public ICommand CommandConfigurationPageCopy { get; set; }
        public ICommand CommandConfigurationPageInsert { get; set; }

        /// <summary>
        /// Rules in display order. addRules, deleteSelectedRoutings and loadRules keep
        /// dgRoutingNumber of row i at i + 1, and none of them lets the count grow past
        /// E_NROFRULES.
        /// </summary>
        public ObservableCollectionExtended<ruleDataGrid> _RoutingTable { get; set; }
        /// <summary>
        /// Unchecked copies of the rows that were checked at the last route copy.
        /// ExecuteCmdRouteAdd appends them and leaves this list in place, so one copy can be
        /// inserted several times.
        /// </summary>
        public ObservableCollectionExtended<ruleDataGrid> _CopiedRoutingTable { get; set; }
        /// <summary>
        /// Single rule sent as route number 63 whenever service routing or manual chirp calibration
        /// is switched on.
        /// </summary>
        public ruleDataGrid _ServiceRouting { get; set; }
        /// <summary>
        /// Shared backing of both CanAddSettings and SettingsCopied. ExecuteCmdCopyParams sets it
        /// true, and toggling a chirp calibration mode sets it false.
        /// </summary>
        public bool _isSettingsCopied { get; set; }
        public bool _isRouteCopied { get; set; }
        /// <summary>
        /// True when at least one routing row is checked. ExecuteCmdGridCheckBox recomputes it, and
        /// a delete clears it.
        /// </summary>
        public bool _isRouteSelected { get; set; }
        /// <summary>
        /// _IRSD entries 1, 3, 5 and 7 are the TI, TR, TS and TD sliders, in the order the
        /// constructors build them. With extended parameters, singlePipeParamToString sends each
        /// time as two chars, so values up to 9999 are allowed; otherwise each time is one char and
        /// the limit is 200. _IRSD must exist before HasExtendedParameters is set.
        /// </summary>
        private void UpdateExtendedParameterBorders()
        {
            if (HasExtendedParameters == true)
            {
                _IRSD[1].Maximum = 9999;
                _IRSD[3].Maximum = 9999;
                _IRSD[5].Maximum = 9999;
                _IRSD[7].Maximum = 9999;
            }
            else 
            {
                _IRSD[1].Maximum = 200;
                _IRSD[3].Maximum = 200;
                _IRSD[5].Maximum = 200;
                _IRSD[7].Maximum = 200;
            }
        }
        #endregion

        #region PROPERTIES
        public bool HasSupportNoteOffStrictRoutingMode 
        {
            get 
            {
                return _hasSupportNoteOffStrictRoutingMode;
            }
            set
            {
                _hasSupportNoteOffStrictRoutingMode = value;
                OnPropertyChanged("HasSupportNoteOffStrictRoutingMode");
            }
        }
        /// <summary>
        /// The slider limits change before the notification, so controls that react to it already
        /// see the new Maximum values.
        /// </summary>
        public bool HasExtendedParameters
        {
            get
            {
                return _hasExtendedParameters;
            }
            set
            {
                _hasExtendedParameters = value;
                UpdateExtendedParameterBorders();
                OnPropertyChanged("HasExtendedParameters");
            }
        }
        /// <summary>
        /// Neither constructor assigns this link, so it has to be set before any command that calls
        /// dataTransfer runs.
        /// </summary>
        public WindNet _NetWork { get; set; }
        /// <summary>
        /// Shared flags for connection, calibration, routing, solo/mute and download state. Nearly
        /// every CanExecute method reads them, so a change here enables or disables commands.
        /// </summary>
        public statusUpdate _update
        {
            get
            {
                return _privateUpdate;
            }
            set
            {
                if (_privateUpdate != value)
                {
                    _privateUpdate = value;
                    OnPropertyChanged("_update");
                }
            }
        }
        public GlobalAllNotesOff _GlobalAllNotesOff { get; set; }
        public SoloMute _SoloMute { get; set; }
        private bool _hasSupportNoteOffStrictRoutingMode;
        private bool _hasExtendedParameters;
        /// <summary>
        /// ExecuteCmdOpenCmdFile shows it; a save or an abort hides it.
        /// </summary>
        public bool IsCommentWindowVisible
        {
            get
            {
                return _IsCommentWindowVisible;
            }
            set
            {
                _IsCommentWindowVisible = value;
                OnPropertyChanged("IsCommentWindowVisible");
            }
        }
        /// <summary>
        /// Set by changeVisibilityBasedOnModus from _modulHexSW.
        /// </summary>
        public bool IsRoutingVisible
        {
            get
            {
                return _IsRoutingVisible;
            }
            set
            {
                _IsRoutingVisible = value;
                OnPropertyChanged("IsRoutingVisible");
            }
        }
        private bool _IsCommentWindowVisible;
        private bool _IsRoutingVisible;
        public @dynamic _dynamic { get; set; }
        /// <summary>
        /// Compared with 6 before MIDI parameters are sent, and with 7 and 8 to show global notes
        /// off and routing. The first constructor starts it at 0, which enables none of these.
        /// </summary>
        public int _modulHexSW { get; set; }
        /// <summary>
        /// Supplies _file for import and export, and _network.CurrentPipe, the pipe index that the
        /// pipe, bank and calibration commands act on.
        /// </summary>
        public logic _data { get; set; }
        /// <summary>
        /// Chest name, project number and routing version. All three must report IsCorrect before a
        /// routing upload is allowed.
        /// </summary>
        public classText _chestName { get; set; }
        public classText _projectNo { get; set; }
        public classText _routingVersion { get; set; }
        /// <summary>
        /// Bank and pipe labels for the view. setNumber is called with the current pipe, and
        /// ExecuteCmdSlider reads the first char of bankNo as the bank letter.
        /// </summary>
        public bankAndPipeStr _text
        {
            get
            {
                return _privateText;
            }
            set
            {
                if (_privateText != value)
                {
                    _privateText = value;
                    OnPropertyChanged("_text");
                }
            }
        }
        public velo _velo { get; set; }
        /// <summary>
        /// Only the constructors replace this object. The copy commands change it in place through
        /// setNumber, CopiedFromModul and CopySelect.
        /// </summary>
        public copyPipeSettings _copySettings
        {
            get
            {
                return _copiedSets;
            }
            set
            {
                _copiedSets = value;
                OnPropertyChanged("_copySettings");
            }
        }
        public CopyInformation CopyInformation
        {
            get
            {
                return _copyInfo;
            }
            set
            {
                _copyInfo = value;
                OnPropertyChanged("CopyInformation");
            }
        }
        /// <summary>
        /// Clone of the source pipe, taken by ExecuteCmdCopyParams. The copy-to and calibration set
        /// commands only read from it: each starts from its own clone or copies single values.
        /// </summary>
        public paramDataSet _copyParamSet
        {
            get
            {
                return _privateCopySet;
            }
            set
            {
                _privateCopySet = value;
                OnPropertyChanged("_copyParamSet");
            }
        }
        public ECALIBTON _calibMode { get; set; }
        /// <summary>
        /// One flag per bank, A to H. sendBoolPropertyToModul packs the eight flags into the low
        /// eight bits of one value.
        /// </summary>
        public boolProperty _nOffS { get; set; }
        public boolProperty _ano { get; set; }
        public boolProperty _extMidi { get; set; }
        public boolProperty _followOut { get; set; }
        /// <summary>
        /// A becomes true after every local edit of the routing table and false when an upload or
        /// download starts; solo/mute is only offered while A is false. A download sets B to true.
        /// </summary>
        public boolProperty _routingsSynced { get; set; }
        public paramDataSet _CopyParamSet { get; set; }
        /// <summary>
        /// ExecuteCmdModulReset sets this true just before it raises the disconnect event, so a
        /// handler reading it can tell a reset from a plain disconnect.
        /// </summary>
        public bool IsForcedReset { get; set; }
        private List<string> _discoverModul;
        public List<string> _AwailableModules
        {
            get
            {
                return _discoverModul;
            }
            set
            {
                if (_discoverModul != value)
                {
                    _discoverModul = value;
                    OnPropertyChanged("_AwailableModules");
                }
            }
        }
        /// <summary>
        /// Rule row whose receive channel, start note and play mode ExecuteCmdMidiParameter sends.
        /// The configuration copy clones it.
        /// </summary>
        public ruleDataGrid _uniDecoderMode
        {
            get
            {
                return _privateMod;
            }
            set
            {
                if (_privateMod != value)
                {
                    _privateMod = value;
                    OnPropertyChanged("_uniDecoderMode");
                }
            }
        }
        /// <summary>
        /// Per-slider visibility flags A to H, cleared and rebuilt by changeVisibilityBasedOnModus.
        /// whichIsrdParamToCopy also reads them to keep the target pipe's values behind hidden
        /// sliders.
        /// </summary>
        public boolProperty _controlVisible { get; set; }
        public boolProperty _imageVisible1 { get; set; }
        public boolProperty _imageVisible2 { get; set; }
        public boolProperty _tabVisible { get; set; }
        public ObservableCollection<string> _ipAddr { get; set; }
        /// <summary>
        /// Eight values, thcA to thcH, one per bank. ThcToString turns them into the text that
        /// ExecuteCmdSlider sends.
        /// </summary>
        public thc _thc { get; set; }
        #endregion
        #region PROPERTIES WITH PROPERTY CHANGED
        private modus _privateModus = new modus();
        /// <summary>
        /// Eight EMODUS values, A to H, one per bank of twelve pipes. modusNetTx packs them for
        /// sending, and changeVisibilityBasedOnModus reads the current bank's value through its
        /// getter.
        /// </summary>
        public modus _modus
        {
            get
            {
                return _privateModus;
            }
            set
            {
                _privateModus = value;
                OnPropertyChanged("_modus");
            }
        }
        #endregion
        #region UPDATEVIEW
        /// <summary>
        /// Changing _currentNo raises nothing by itself. Raising "_para" makes bindings read _para
        /// again, which now returns entry no of _parameterList; the pipe commands call this after
        /// changing that list.
        /// </summary>
        public void updateView(int no)
        {
            _currentNo = no;
            OnPropertyChanged("_para");
        }
        #endregion

        #region ISRD STRING DECODING
        /// <summary>
        /// Splits a value into its high byte (data / 256) and low byte (data &amp; 0xFF), each
        /// stored as a char. For example, 1000 gives 3 and 232, since 3 * 256 + 232 = 1000. Both
        /// parts fit in one byte only for values from 0 to 65535.
        /// </summary>
        private void Convert16BitToDualChar(int data, ref char hNib, ref char lNib)
        {
            int high = 0;
            int low = 0;
            high = (data / 256);
            low = (data & 0x00FF);
            hNib = (char)high;
            lNib = (char)low;
        }
        /// <summary>
        /// Slider descriptions in the fixed order the constructors list them, from E_AI to
        /// E_CALIBRATIO. UpdateExtendedParameterBorders relies on TI, TR, TS and TD sitting at
        /// positions 1, 3, 5 and 7.
        /// </summary>
        private IRSD[] _mIRSD;
        public IRSD[] _IRSD { get { return _mIRSD; } set { _mIRSD = value; } }
        #endregion
        #region CONVERT ISRD TO STRING
        /// <summary>
        /// Encodes one pipe as a string of chars: the pipe number, then pdAi, pdAr, pdAs and pdAd
        /// as a high and a low char each, then the four times, then pdStak, pdRepi, pdVelMin,
        /// pdVelMax, pdRamp and pdDamp as one char each. The extended form is 23 chars long and the
        /// short form 19. For pipe 5 with pdAi 1000, the string starts with the chars 5, 3 and 232.
        /// </summary>
        private string singlePipeParamToString(int pipeNo, bool extendedParameters)
        {
            char tmp = (char)pipeNo;
            string str = tmp.ToString();
            char high = (char)0;
            char low = (char)0;

            Convert16BitToDualChar(_parameterList[pipeNo].pdAi, ref high, ref low);
            str += high;
            str += low;

            Convert16BitToDualChar(_parameterList[pipeNo].pdAr, ref high, ref low);
            str += high;
            str += low;

            Convert16BitToDualChar(_parameterList[pipeNo].pdAs, ref high, ref low);
            str += high;
            str += low;

            Convert16BitToDualChar(_parameterList[pipeNo].pdAd, ref high, ref low);
            str += high;
            str += low;
            // Extended parameters send each time as two chars, like the amplitudes, which carries
            // the larger time range that UpdateExtendedParameterBorders allows.
            if (extendedParameters == true)
            {
                Convert16BitToDualChar(_parameterList[pipeNo].pdTi, ref high, ref low);
                str += high;
                str += low;

                Convert16BitToDualChar(_parameterList[pipeNo].pdTr, ref high, ref low);
                str += high;
                str += low;

                Convert16BitToDualChar(_parameterList[pipeNo].pdTs, ref high, ref low);
                str += high;
                str += low;

                Convert16BitToDualChar(_parameterList[pipeNo].pdTd, ref high, ref low);
                str += high;
                str += low;
            }
            else 
            {
               // Without extended parameters each time is cast straight to a single char, which
               // matches the 200 limit of the time sliders in that mode.
               low = (char)_parameterList[pipeNo].pdTi;
                str += low;
                low = (char)_parameterList[pipeNo].pdTr;
                str += low;
                low = (char)_parameterList[pipeNo].pdTs;
                str += low;
                low = (char)_parameterList[pipeNo].pdTd;
                str += low;
            }
            // These six values are one char each and come last in both forms. pdRamp and pdDamp
            // are cast from their enum values.
            low = (char)_parameterList[pipeNo].pdStak;
            str += low;
            low = (char)_parameterList[pipeNo].pdRepi;
            str += low;
            low = (char)_parameterList[pipeNo].pdVelMin;
            str += low;
            low = (char)_parameterList[pipeNo].pdVelMax;
            str += low;
            low = (char)_parameterList[pipeNo].pdRamp;
            str += low;
            low = (char)_parameterList[pipeNo].pdDamp;
            str += low;

            return str;
        }
        #endregion

        #region ISRD SET ALL SINGLE
        /// <summary>
        /// Write-only. It stores the given list reference itself in _parameterList, so later
        /// changes to that list show up here.
        /// </summary>
        public IList<paramDataSet> SetParameterAll
        {
            set
            {
                _parameterList = value;
            }
        }
        #endregion


        #region GENERATE_ROUTE_STRING
        /// <summary>
        /// Turns a rule row into one text record: fourteen ';'-separated fields, zero-padded
        /// numbers and a closing NUL char, with routingCnt as the route number. Channels are shown
        /// starting from 1 and sent starting from 0. Ports are parsed only with external MIDI;
        /// otherwise they go out as 0. Every numeric field must parse as an integer, or int.Parse
        /// throws FormatException.
        /// </summary>
        private void generateRouteString(ruleDataGrid data, int routingCnt, ref string strData)
        {
            int stopPort = 0;
            int recvPort = 0;
            if (_extMidi.A == true)
            {
                stopPort = int.Parse(data.dgStopPort);                 //StopPort
                recvPort = int.Parse(data.dgRecvPort);                  //RecvPort
            }
            int stopChn = int.Parse(data.dgStopChn);                    //StopCh
            int recvChn = int.Parse(data.dgRecvChn);                    //RecvCh
            // One leading ';' is dropped from the comment, and the row itself is changed, so the
            // table keeps the shortened text.
            if (data.dgComment.Length > 0 && data.dgComment[0] == ';')
                data.dgComment = data.dgComment.Substring(1);

            // A negative transposition uses D2, which writes the minus sign and two digits, as in
            // -05. Zero and positive values use D3, as in 007.
            if (int.Parse(data.dgTransposition) < 0)
            {
                // Banks go out as the char code of their first char, so start bank "A" becomes 65.
                // Stop channel "1" becomes "00", and start note 36 becomes "036".
                strData = string.Format("{0,0:D2};{1,0:D2};{2,0:D2};{3,0:D3};{4,0:D2};{5,0:D2};{6,0:D3};{7,0:D3};{8,0:D2};{9,0:D2};{10,0:D2};{11,0:D2};{12,0:D1};{13}\0",
                                                routingCnt, //routnr.
                                                stopPort, //Stop port
                                                stopChn - 1,    //Stop channel
                                                int.Parse(data.dgStopNote), //Stop note
                                                recvPort, //Recv port
                                                recvChn - 1, //Recv channel
                                                int.Parse(data.dgStartNote),//Start note
                                                int.Parse(data.dgEndNote), //End note
                                                (int)data.dgStartBank[0], //Start Bank
                                                (int)data.dgEndBank[0], //End Bank
                                                int.Parse(data.dgFirstOut),//First out
                                                int.Parse(data.dgTransposition),//Transposition
                                                int.Parse(data.dgPlayMode), //Play mode
                                                data.dgComment); //Comment 

            }
            else
            {
                strData = string.Format("{0,0:D2};{1,0:D2};{2,0:D2};{3,0:D3};{4,0:D2};{5,0:D2};{6,0:D3};{7,0:D3};{8,0:D2};{9,0:D2};{10,0:D2};{11,0:D3};{12,0:D1};{13}\0",
                                                routingCnt, //routnr.
                                                stopPort, //Stop port
                                                stopChn - 1,    //Stop channel
                                                int.Parse(data.dgStopNote), //Stop note
                                                recvPort, //Recv port
                                                recvChn - 1, //Recv channel
                                                int.Parse(data.dgStartNote),//Start note
                                                int.Parse(data.dgEndNote), //End note
                                                (int)data.dgStartBank[0], //Start Bank
                                                (int)data.dgEndBank[0], //End Bank
                                                int.Parse(data.dgFirstOut),//First out
                                                int.Parse(data.dgTransposition), //Transposition
                                                int.Parse(data.dgPlayMode), //Play mode
                                                data.dgComment); //Comment 
            }
        }
        #endregion
        #region COMMANDS
        /// <summary>
        /// This method only builds the command objects. The Execute and CanExecute methods read
        /// fields such as _update, _RoutingTable and _copyConfiguration when they run, so those
        /// fields must be set before the view queries a command.
        /// </summary>
        private void InitCommands()
        {
            CommandDisConnect = new Commands(ExecuteCmdDisConnect, CanExecuteCmdIsConnected);
            CommandSlider = new Commands(ExecuteCmdSlider, CanExecuteCmdIsConnected);
            CommandPrevNext = new Commands(ExecuteCmdPrevNext, CanExecuteCmdPrevNext);
            CommandDynamicOnOff = new Commands(ExecuteCmdDynamicOnOff, CanExecuteCmdIsConnected);
            CommandModulReset = new Commands(ExecuteCmdModulReset, CanExecuteCmdIsConnected);
            CommandModulSave = new Commands(ExecuteCmdModulSave, CanExecuteCmdIsConnected);
            CommandSettingsExport = new Commands(ExecuteCmdExport, CanExecuteCmdIsConnected);
            CommandSettingsImport = new Commands(ExecuteCmdImport, CanExecuteCmdIsConnected);
            CommandCopyToSinglePipe = new Commands(ExecuteCmdCopyToSinglePipe, CanExecuteCmdCopyTo);
            CommandCopyToBank = new Commands(ExecuteCmdCopyToBank, CanExecuteCmdCopyTo);
            CommandCopyToAllPipe = new Commands(ExecuteCmdCopyToAllPipe, CanExecuteCmdCopyTo);
            CommandSettingsCopy = new Commands(ExecuteCmdCopyParams, CanExecuteCmdIsConnected);
            CommandDynamicFunc = new Commands(ExecuteCmdDynamicFunc, CanExecuteCmdIsConnected);
            CommandModus = new Commands(ExecuteCmdModus, CanExecuteCmdIsConnected);
            CommandAno = new Commands(ExecuteCmdANO, CanExecuteCmdDynamic);
            CommandNoffS = new Commands(ExecuteCmdNoffStrict, CanExecuteCmdDynamic);
            CommandGlobalAllNotesOff = new Commands(ExecuteCmdGlobalAllNotesOff, CanExecuteCmdIsConnected);
            CommandRoutingCtrl = new Commands(ExecuteCmdRoutingCtrl, CanExecuteCalibrationChirpService);
            CommandCalibTonMode = new Commands(ExecuteCmdCalibTonMode, CanExecuteCmdIsConnected);
            CommandCalibTon = new Commands(ExecuteCmdCalibTon, CanExecuteCmdCalibTonExclusive);
            CommandCalibSetThc = new Commands(ExecuteCmdSetTHC, CanExecute_CalibrationModeTone);
            CommandCalibSetRepStak = new Commands(ExecuteCmdCalibSetRepStak, CanExecute_CalibrationModeTone);
            CommandCalibChirpAutoMode = new Commands(ExecuteCmdCalibChirpAutoMode, CanExecuteCalibChirpAutoExclusive);
            CommandCalibSetChirpBank = new Commands(ExecuteCmdCalibSetChirpBank, CanExecuteCalibSetChirpPoint);
            CommandCalibSetChirpSingle = new Commands(ExecuteCmdCalibSetChirpSingle, CanExecuteCalibSetChirpPoint);
            CommandCalibChirpManual = new Commands(ExecuteCmdCalibChirp, CanExecuteCalibChirpManual);
            CommandCalibSetIParamBank = new Commands(ExecuteCmdCalibSetIParamBank, CanExecuteCalibChirpIParamCopied);
            CommandCalibSetIParamSingle = new Commands(ExecuteCmdCalibSetIParamSingle, CanExecuteCalibChirpIParamCopied);
            CommandRouteImport = new Commands(ExecuteCmdRouteImport, CanExecuteCmdIsConnected);
            CommandRouteExport = new Commands(ExecuteCmdRouteExport, CanExecuteCmdIsConnected);
            CommandSoloMute = new Commands(ExecuteCmdSoloMute, CanExecuteCmdIsSoloMute);
            CommandRouteUpload = new Commands(ExecuteCmdRouteUpload, CanExecuteCmdIsRoutingUpload);
            CommandRouteDownload = new Commands(ExecuteCmdRouteDownload, CanExecuteCmdIsRoutingDownload);
            CommandRouteNew = new Commands(ExecuteCmdRouteNew, CanExecuteCmdRouteNew);
            CommandCmdFileSave = new Commands(ExecuteCmdFileSave, CanExecuteCmdIsConnected);
            CommandCmdFileAbort = new Commands(ExecuteCmdFileAbort, CanExecuteCmdIsConnected);
            CommandOpenCommandFile = new Commands(ExecuteCmdOpenCmdFile, CanExecuteCmdIsConnected);
            CommandRouteAdd = new Commands(ExecuteCmdRouteAdd, CanExecuteCmdRouteAdd);
            CommandRouteDelete = new Commands(ExecuteCmdRouteDelete, CanExecuteCmdRouteChange);
            CommandRouteDuplicate = new Commands(ExecuteCmdRouteDuplicate, CanExecuteCmdRouteDuplicate);
            CommandRouteCopy = new Commands(ExecuteCmdRouteCopy, CanExecuteCmdRouteChange);
            CommandGridCheckBox = new Commands(ExecuteCmdGridCheckBox, CanExecuteCmdIsConnected);
            CommandConfigurationPageCopy = new Commands(ExecuteCmdConfCopy, CanExecuteCmdIsConnected);
            CommandConfigurationPageInsert = new Commands(ExecuteCmdConfInsert, CanExecuteCmdConfInsert);
        }
        #endregion

        /// <summary>
        /// Uploads CommentText as COMMENT.txt to the FTP server at the module's address, on port
        /// 21.
        /// </summary>
        public void ExecuteCmdFileSave(object parameter)
        {
            string port = ":21";
            string str = "ftp://";
            string mip = _ipData.IpModulInfo;
            string username = "windlade";
            string password = "<FTP_PASSWORD>";

            string substr = str + mip + port;
            // The window is hidden before the upload, and shown again with the edited text when
            // the upload fails.
            IsCommentWindowVisible = false;
            try
            {
                // UploadFile lets every FTP error propagate; this catch turns such an error into
                // showing the window again.
                UploadFile(substr, username, password);
            }
            catch (Exception)
            {
                IsCommentWindowVisible = true;
            }
        }
        /// <summary>
        /// Only hides the window. CommentText keeps the unsaved edits until the next DownloadFile
        /// overwrites them.
        /// </summary>
        public void ExecuteCmdFileAbort(object parameter)
        {
            IsCommentWindowVisible = false;
        }
        /// <summary>
        /// DownloadFile handles its own failures, so the window opens in every case, showing either
        /// the file's text or a fallback notice.
        /// </summary>
        public void ExecuteCmdOpenCmdFile(object parameter)
        {
            string port = ":21";
            string str = "ftp://";
            string mip = _ipData.IpModulInfo;
            string username = "windlade";
            string password = "<FTP_PASSWORD>";

            string substr = str + mip + port;
            DownloadFile(substr,username,password);
            IsCommentWindowVisible = true;
        }
        /// <summary>
        /// Reads COMMENT.txt with a 500 ms timeout. On any failure, such as a missing file, a
        /// refused login or a timeout, CommentText becomes a fixed German notice instead of an
        /// error.
        /// </summary>
        private void DownloadFile(string Address, string UserId, string Password)
        {
            try 
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(Address + "/COMMENT.txt");
                request.Timeout = 500;
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                request.Credentials = new NetworkCredential(UserId, Password);
                FtpWebResponse ftpWebResponse = (FtpWebResponse)request.GetResponse();
                // StreamReader detects a byte order mark and otherwise reads UTF-8, which matches
                // the UTF-8 bytes that UploadFile writes.
                StreamReader sreader = new StreamReader(ftpWebResponse.GetResponseStream());
                //update text textbox
               CommentText = sreader.ReadToEnd();

                sreader.Close();
                ftpWebResponse.Close();
            }
            catch(Exception)
            {
                CommentText = "Noch kein Kommentar vorhanden";
            }
        }
        /// <summary>
        /// Sends CommentText as COMMENT.txt in passive binary mode. There is no catch here, so any
        /// FTP failure reaches ExecuteCmdFileSave.
        /// </summary>
        private void UploadFile(string Address, string UserId, string Password)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(Address + "/COMMENT.txt");
            request.Method = WebRequestMethods.Ftp.UploadFile;
            request.Credentials = new NetworkCredential(UserId, Password);
            request.UsePassive = true;
            request.UseBinary = true;
            request.KeepAlive = true;
            // ContentLength is the UTF-8 byte count, not the char count. An umlaut takes two
            // bytes, so "Hä" is three bytes.
            byte[] fileContents = Encoding.UTF8.GetBytes(CommentText);
            request.ContentLength = fileContents.Length;
            Stream requestStream = request.GetRequestStream();
            requestStream.Write(fileContents, 0, fileContents.Length);
            // The request body is complete only once the stream is closed. GetResponse then
            // finishes the transfer and throws WebException if the server rejects it.
            requestStream.Close();
            // Get the response to the FTP request and the associated FtpWebResponse object
           FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            response.Close();
        }
        /// <summary>
        /// Closes every open window whose title contains name. The substring match is
        /// case-sensitive, so a short name can close several windows.
        /// </summary>
        public void CloseWindowByName(string name)
        {
            // Counting down, since a closed window leaves the list and the later ones move up.
            for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
            {
                if (Application.Current.Windows[i].Title.Contains(name))
                {
                    Application.Current.Windows[i].Close();
                }
            }
        }
        /// <summary>
        /// Snapshot filled by ExecuteCmdConfCopy. Its Copied flag enables ExecuteCmdConfInsert.
        /// </summary>
        public ConfigurationPageData _copyConfiguration
        {
            get
            {
                return _pageSettings;
            }
            set
            {
                _pageSettings = value;
                OnPropertyChanged("_copyConfiguration");
            }
        }
        /// <summary>
        /// Each value is cloned, so later changes on this page do not alter the snapshot. The copy
        /// label is German for every culture except "en", and CommandConfigCopyEvent is raised with
        /// "Copied".
        /// </summary>
        public void ExecuteCmdConfCopy(object parameter)
        {
            _copyConfiguration.Modus = (modus)_modus.Clone();
            _copyConfiguration.Thc = (thc)_thc.Clone();
            _copyConfiguration.NoteOff = (boolProperty)_ano.Clone();
            _copyConfiguration.NoteStrict = (boolProperty)_nOffS.Clone();
            _copyConfiguration.GlobalAllNotesOff = _GlobalAllNotesOff.Clone();
            _copyConfiguration.Parameter = (ruleDataGrid)_uniDecoderMode.Clone();
            switch (Thread.CurrentThread.CurrentUICulture.ToString())
            {
                case "de-DE":
                    _copyConfiguration.CopyText = "Einstellungen kopiert von " + _ipData.IpModulInfo;
                    break;
                case "en":
                    _copyConfiguration.CopyText = "Settings Copied From " + _ipData.IpModulInfo;
                    break;
                default:
                    _copyConfiguration.CopyText = "Einstellungen kopiert von " + _ipData.IpModulInfo;
                    break;
            }
            _copyConfiguration.Copied = true;
            OnCommandConfigCopy("Copied");
        }
        /// <summary>
        /// Values are cloned or copied again on insert, so repeated inserts stay independent. The
        /// modes and flags are copied into the bound objects so the view keeps showing them. For global
        /// notes off only Selected is taken; Visible stays as set by this module's firmware.
        /// </summary>
        public void ExecuteCmdConfInsert(object parameter)
        {
            // The eight bank modes are copied one at a time into the existing _modus object, which
            // stays bound to the view.
            _modus.A = _copyConfiguration.Modus.A;
            _modus.B = _copyConfiguration.Modus.B;
            _modus.C = _copyConfiguration.Modus.C;
            _modus.D = _copyConfiguration.Modus.D;
            _modus.E = _copyConfiguration.Modus.E;
            _modus.F = _copyConfiguration.Modus.F;
            _modus.G = _copyConfiguration.Modus.G;
            _modus.H = _copyConfiguration.Modus.H;
            _ano.setAll(_copyConfiguration.NoteOff);
            _nOffS.setAll(_copyConfiguration.NoteStrict);
            _GlobalAllNotesOff.Selected = _copyConfiguration.GlobalAllNotesOff.Selected;
            _thc.setAll(_copyConfiguration.Thc);
            // Assigning through the property raises "_uniDecoderMode", so the view shows the
            // inserted channel, note and play mode.
            _uniDecoderMode = (ruleDataGrid)_copyConfiguration.Parameter.Clone();
            // Sending starts only after every local value is set. The note-off flags go first,
            // then the modes through ExecuteCmdModus, which also refreshes slider visibility, then
            // the MIDI parameters, which go out only when connected with _modulHexSW 6.
            sendBoolPropertyToModul(_ano, EnumWind.eWindData.E_CONFIG_ALLNOTESOFF);
            sendBoolPropertyToModul(_nOffS, EnumWind.eWindData.E_CONFIG_NOTESTRICT);
            ExecuteCmdModus(null);
            ExecuteCmdMidiParameter(null);
        }
        public bool CanExecuteCmdConfInsert(object parameter)
        {
            return _copyConfiguration.Copied == true;
        }
        public bool CanExecuteCmdRouteAdd(object parameter)
        {
            return CanAddRoutings;
        }
        /// <summary>
        /// CanAddSettings and SettingsCopied read and write the same field, but each raises only
        /// its own name, so a binding to the other property is not told of the change.
        /// </summary>
        public bool CanAddSettings 
        {
            get
            {
                return _isSettingsCopied;
            }
            set
            {
                _isSettingsCopied = value;
                OnPropertyChanged("CanAddSettings");
            }
        }
        public bool SettingsCopied
        {
            get
            {
                return _isSettingsCopied;
            }
            set
            {
                _isSettingsCopied = value;
                OnPropertyChanged("SettingsCopied");
            }
        }

        /// <summary>
        /// The getter also requires _allowToAddRoute, while the setter writes only _isRouteCopied,
        /// so setting this true on a full table still reads false.
        /// </summary>
        public bool CanAddRoutings
        {
            get
            {
                return _isRouteCopied && _allowToAddRoute;
            }
            set
            {
                _isRouteCopied = value;
                OnPropertyChanged("CanAddRoutings");
            }
        }
        /// <summary>
        /// Appends an unchecked copy of each copied rule through addRules, which drops rows past
        /// E_NROFRULES without notice. _CopiedRoutingTable stays as it is, and an empty copy marks
        /// nothing as changed.
        /// </summary>
        public void ExecuteCmdRouteAdd(object parameter)
        {
            for (int i = 0; i < _CopiedRoutingTable.Count; i++)
            {
                ruleDataGrid newData = _CopiedRoutingTable.ElementAt(i).copy();
                newData.dgChecked = false;
                addRules(newData);
                _routingsSynced.A = true;
            }


        }
        /// <summary>
        /// Only raises CommandTryConnectEvent with "TryConnect"; nothing in this method connects.
        /// </summary>
        public void TryConnect()
        {
            OnTryConnect("TryConnect");
        }
        /// <summary>
        /// Runs on each grid checkbox click. While solo/mute is on, the new mask for E_MUTE or
        /// E_SOLO is sent at once. Then _isRouteSelected becomes true if any row is checked. With
        /// an empty table the loop does not run, and the previous value stays.
        /// </summary>
        public void ExecuteCmdGridCheckBox(object parameter)
        {
            if (_update.isSoloMute == true)
            {
                if (_SoloMute.Selected == ESOLOMUTE.E_MUTE)
                {
                    soloMuteRouteSelect(true);
                }
                else if (_SoloMute.Selected == ESOLOMUTE.E_SOLO)
                {
                    soloMuteRouteSelect(false);
                }
            }
            for (int i = 0; i < _RoutingTable.Count; i++)
            {
                _isRouteSelected = false;
                if (_RoutingTable.ElementAt(i).dgChecked == true)
                {
                    _isRouteSelected = true;
                    break;
                }
            }
        }
        /// <summary>
        /// Needs a connection, a checked row and room for more rows. CanExecuteCmdRouteChange is
        /// the same check without the room condition.
        /// </summary>
        public bool CanExecuteCmdRouteDuplicate(object parameter)
        {
            return (_update.isConnected == false) ? false : (_isRouteSelected == true && _allowToAddRoute == true && _RoutingTable.Count > 0) ? true : false;
        }

        public bool CanExecuteCmdRouteCopy(object parameter)
        {
            return _isRouteSelected == true;
        }
        public void ExecuteCmdRouteDuplicate(object parameter)
        {
            DublicateSelectedRoutings();
            _routingsSynced.A = true;
        }
        /// <summary>
        /// Walks the table by index while appending to it, so the loop also reaches the new rows.
        /// addRules leaves them unchecked, which keeps them from being copied again, and no more
        /// copies are added once the table is full.
        /// </summary>
        private void DublicateSelectedRoutings()
        {
            for (int i = 0; i < _RoutingTable.Count; i++)
            {
                if (_RoutingTable.ElementAt(i).dgChecked == true)
                {
                    ruleDataGrid newData = _RoutingTable.ElementAt(i).copy();
                    newData.dgChecked = false;
                    addRules(newData);
                }
            }
        }
        /// <summary>
        /// Replaces the previous copy with unchecked copies of the checked rows. CanAddRoutings is
        /// set for each copied row, raising its change, and CommandCopyRoutesEvent carries "ROU:"
        /// plus this module's address.
        /// </summary>
        public void ExecuteCmdRouteCopy(object parameter)
        {
            if (_isRouteSelected == true)
            {
                _CopiedRoutingTable.Clear();
                _isRouteCopied = false;
                for (int i = 0; i < _RoutingTable.Count; i++)
                {
                    if (_RoutingTable.ElementAt(i).dgChecked == true)
                    {
                        ruleDataGrid newData = _RoutingTable.ElementAt(i).copy();
                        newData.dgChecked = false;
                        _CopiedRoutingTable.Add(newData);
                        _isRouteCopied = true;
                        CanAddRoutings = true;
                    }
                }
                OnCommandCopyRoutes("ROU:"+_ipData.IpModulInfo);
            }

        }
        public bool CanExecuteCmdRouteChange(object parameter)
        {
            return (_update.isConnected == false) ? false : (_isRouteSelected == true && _RoutingTable.Count > 0) ? true : false;
        }
        public void ExecuteCmdRouteDelete(object parameter)
        {
            deleteSelectedRoutings();
            _routingsSynced.A = true;
            _isRouteSelected = false;
        }
        /// <summary>
        /// Removes checked rows from the end backwards, so a removal never shifts a row that is
        /// still to be checked. It then renumbers from 1: rows 1 to 5 with rows 2 and 4 checked end
        /// up numbered 1, 2 and 3.
        /// </summary>
        private void deleteSelectedRoutings()
        {
            for (int i = _RoutingTable.Count - 1; i >= 0; i--)
            {
                if (_RoutingTable.ElementAt(i).dgChecked == true)
                {
                    _RoutingTable.RemoveAt(i);
                }
            }
            for (int i = 0; i < _RoutingTable.Count; i++)
            {
                _RoutingTable[i].dgRoutingNumber = (i + 1).ToString();
            }
            // A delete can only lower the count, so this normally turns adding back on.
            if (_RoutingTable.Count() >= (int)windladeEnums.EWINDMODUL.E_NROFRULES)
            {
                _allowToAddRoute = false;
            }
            else
            {
                _allowToAddRoute = true;

            }
        }
        /// <summary>
        /// Opens a modal dialog. Only when returnType is true is the returned row added and the
        /// table marked as changed.
        /// </summary>
        public void ExecuteCmdRouteNew(object parameter)
        {

            NewRuleWindow rule_new = new NewRuleWindow(_extMidi.A);
            rule_new.ShowDialog();
            if (rule_new.returnType == true)
            {
                addRules(rule_new.returnData);
                _routingsSynced.A = true;
            }
        }
        /// <summary>
        /// Adds the row only while the table is below E_NROFRULES, numbers it with the new count
        /// and unchecks it. It then recomputes _allowToAddRoute, so adding the row that fills the
        /// table turns adding off.
        /// </summary>
        private void addRules(ruleDataGrid newData)
        {
            if (_RoutingTable.Count() < (int)windladeEnums.EWINDMODUL.E_NROFRULES)
            {
                _RoutingTable.Add(newData);
                int cnt = _RoutingTable.Count;
                _RoutingTable[cnt - 1].dgRoutingNumber = cnt.ToString();
                _RoutingTable[cnt - 1].dgChecked = false;
            } 
            if (_RoutingTable.Count() >= (int)windladeEnums.EWINDMODUL.E_NROFRULES)
            {
                _allowToAddRoute = false;
            }
            else
            {
                _allowToAddRoute = true;
           
            }
        }
        public bool CanExecuteCmdRouteNew(object parameter)
        {
            return (_update.isConnected == false) ? false : ((_allowToAddRoute == false) ? false : true);
        }

        /// <summary>
        /// Only marks the routing table as changed.
        /// </summary>
        public void ExcecuteCmdRouteDescription(object parameter)
        {
            _routingsSynced.A = true;
        }

        /// <summary>
        /// An upload needs a connection, no RedFlagRouting, a valid chest name, project number and
        /// version, and at least one row.
        /// </summary>
        public bool CanExecuteCmdIsRoutingUpload(object parameter)
        {
            return (_update.isConnected == false) ? false : (_update.RedFlagRouting == true) ? false : (_chestName.IsCorrect && _projectNo.IsCorrect && _routingVersion.IsCorrect && _RoutingTable.Count> 0) ? true : false;
        }
        /// <summary>
        /// DownloadFinished is cleared when a download starts and set again by a timer three
        /// seconds later.
        /// </summary>
        public bool CanExecuteCmdIsRoutingDownload(object parameter)
        {
            return (_update.isConnected == false) ? false : (_update.DownloadFinished) ? true : false;
        }
        /// <summary>
        /// Solo/mute is switched off first, both locally and on the module. The upload then runs on
        /// a worker thread, and _routingsSynced.A is cleared at once, before the upload has
        /// finished.
        /// </summary>
        public void ExecuteCmdRouteUpload(object parameter)
        {
            _SoloMute.Selected = ESOLOMUTE.E_DEACTIVE;
            ExecuteCmdSoloMute(null);
            Task.Run(() =>
            {
                uploadRoutings();
            });
            _routingsSynced.A = false;
        }
        /// <summary>
        /// Sends the project number, routing version and chest name, then asks for the chest name
        /// back; errors in these header sends are swallowed. Each row then goes out as route j,
        /// counting from 0, followed by the row count, so three rows are sent as routes 0, 1 and 2
        /// and then the value 3. Route numbers here start at 0, while dgRoutingNumber starts at 1.
        /// </summary>
        private void uploadRoutings()
        {
            try
            {
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_PROJECT_NO, 'W', _projectNo.Text, 25);
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_ROUTING_VERS, 'W', _routingVersion.Text, 25);
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_MODUL_CHESTNAME, 'W', _chestName.Text, 25);
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_MODUL_CHESTNAME, 'R', 0, 0, 0, 0, 25);

            }
            catch { }

            int j = 0;
            string strData = "";

            foreach (ruleDataGrid data in _RoutingTable)
            {
                generateRouteString(data, j, ref strData);
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_ALL, 'W', strData, 40);
                j++;
            }
            _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_ALL_VALUES, 'W', j,0,0,0,5);
        }
        /// <summary>
        /// Clears the table at once and sends the read requests on a worker thread. A second task
        /// sets DownloadFinished again after a fixed 3000 ms, whether or not the replies have
        /// arrived.
        /// </summary>
        public void ExecuteCmdRouteDownload(object parameter)
        {
            _RoutingTable.Clear();
            _update.DownloadFinished = false;
            Task.Run(() =>
            {
                downloadRoutings();
            });
            _routingsSynced.A = false;
            _routingsSynced.B = true;
            Task.Run(() =>
            {
                Thread.Sleep(3000);
                _update.DownloadFinished = true;
            });
        }
        /// <summary>
        /// Requests, in this order, the note-off flags, the THC values, the project number, the
        /// version, the chest name and all rules.
        /// </summary>
        private void downloadRoutings()
        {
            _NetWork.dataTransfer(EnumWind.eWindData.E_CONFIG_ALLNOTESOFF, 'R', 0, 0, 0, 0, 15);
            _NetWork.dataTransfer(EnumWind.eWindData.E_CONFIG_THC, 'R', 0, 0, 0, 0, 15);
            _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_PROJECT_NO, 'R', 0, 0, 0, 0, 15);
            _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_ROUTING_VERS, 'R', 0, 0, 0, 0, 15);
            _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_MODUL_CHESTNAME, 'R', 0, 0, 0, 0, 15);
            _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_ALL, 'R', 0, 0, 0, 0, 15);
        }


        /// <summary>
        /// E_MUTE and E_SOLO both send the row mask and then switch solo/mute on. E_DEACTIVE only
        /// switches it off and leaves the last mask as it was sent.
        /// </summary>
        public void ExecuteCmdSoloMute(object parameter)
        {
            if (_SoloMute.Selected == ESOLOMUTE.E_MUTE)
            {
                _update.isSoloMute = true;
                soloMuteRouteSelect(true);
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_MUTE_AND_SOLO_ACTIVE, 'W', 1, 0, 0, 0, 5);
            }
            else if (_SoloMute.Selected == ESOLOMUTE.E_SOLO)
            {
                _update.isSoloMute = true;
                soloMuteRouteSelect(false);
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_MUTE_AND_SOLO_ACTIVE, 'W', 1, 0, 0, 0, 5);
            }
            else if (_SoloMute.Selected == ESOLOMUTE.E_DEACTIVE)
            {
                _update.isSoloMute = false;
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_MUTE_AND_SOLO_ACTIVE, 'W', 0, 0, 0, 0, 5);
            }

        }

        /// <summary>
        /// Builds two bit masks over the rows. A bit is set where dgChecked differs from mute, so
        /// mute mode sets the unchecked rows and solo mode the checked ones. Rows 0 to 31 go to
        /// maskA as bit i. From row 32 on, C# uses only the low five bits of a shift count, so row
        /// 32 sets bit 0 of maskB and row 33 sets bit 1.
        /// </summary>
        private void soloMuteRouteSelect(bool mute)
        {
            int maskA = 0;
            int maskB = 0;
            for (int i = 0; i < _RoutingTable.Count; i++)
            {
                if (i < 32)
                {
                    if (_RoutingTable.ElementAt(i).dgChecked ^ mute)
                    {
                        maskA = maskA | (1 << i);
                    }
                }
                else
                {
                    if (_RoutingTable.ElementAt(i).dgChecked ^ mute)
                        maskB = maskB | (1 << i);
                }
            }
            _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_MUTE_AND_SOLO, 'W', 0, maskA, maskB, 0, 5);
        }
        /// <summary>
        /// Besides answering, this sets _update.isSoloMute true whenever the table has rows, each
        /// time WPF queries it. Solo/mute is allowed only when connected, with rows present, and
        /// while _routingsSynced.A is false.
        /// </summary>
        public bool CanExecuteCmdIsSoloMute(object parameter)
        {
            bool isData = false;
            if (_RoutingTable.Count > 0)
            {
                isData = true;
                _update.isSoloMute = true;
            }
            return ((_update.isConnected == true) && (_routingsSynced.A == false) && isData) ? true : false;
        }
        public void ExecuteCmdRouteExport(object parameter)
        {
            _data._file.saveRules(_RoutingTable, _chestName.Text, _projectNo.Text, _routingVersion.Text);
        }
        /// <summary>
        /// Needs at least eight values, one per bank in order A to H. With fewer, ElementAt throws
        /// after the earlier banks have been set, and the caller swallows the exception.
        /// </summary>
        private void loadTHC(List<int> data)
        {
            _thc.thcA = data.ElementAt(0);
            _thc.thcB = data.ElementAt(1);
            _thc.thcC = data.ElementAt(2);
            _thc.thcD = data.ElementAt(3);
            _thc.thcE = data.ElementAt(4);
            _thc.thcF = data.ElementAt(5);
            _thc.thcG = data.ElementAt(6);
            _thc.thcH = data.ElementAt(7);
        }
        /// <summary>
        /// Does nothing if loading the file fails. Each part is applied in its own try, so a bad
        /// THC or flag list does not stop the rules from loading. Texts from the file replace the
        /// local ones only when they are not empty, and the table is then marked as changed.
        /// </summary>
        public void ExecuteCmdRouteImport(object parameter)
        {
            List<List<string>> recvRules = new List<List<string>>();
            List<int> thc = new List<int>();
            List<bool> bools = new List<bool>();
            string projectName = "";
            string projectNo = "";
            string projectVers = "";
            if (_data._file.loadRules(thc, bools, recvRules, ref projectName, ref projectNo, ref projectVers) == true)
            {
                try 
                {
                    loadTHC(thc);
                }catch{}
                try {
                    // The file's NOTEOFF flags, one per bank, replace the local ones before they
                    // are sent. Without them ElementAt throws and nothing is sent.
                    _ano.A = bools.ElementAt(0);
                    _ano.B = bools.ElementAt(1);
                    _ano.C = bools.ElementAt(2);
                    _ano.D = bools.ElementAt(3);
                    _ano.E = bools.ElementAt(4);
                    _ano.F = bools.ElementAt(5);
                    _ano.G = bools.ElementAt(6);
                    _ano.H = bools.ElementAt(7);
                    sendBoolPropertyToModul(_ano, EnumWind.eWindData.E_CONFIG_ALLNOTESOFF);
                } catch { }
                try {
                    loadRules(recvRules);
                } catch {}

                if (projectName.Length > 0)
                    _chestName.Text = projectName;
                if (projectNo.Length > 0)
                    _projectNo.Text = projectNo;
                if (projectVers.Length > 0)
                    _routingVersion.Text = projectVers;
                _routingsSynced.A = true;
            }
        }
        /// <summary>
        /// Clears the table, then builds a row from each record of at least twelve fields, with
        /// spaces removed. A 13th field becomes the comment; any other field count leaves the
        /// comment empty. Records past E_NROFRULES are skipped and turn adding off. A record with
        /// fewer than twelve fields throws, leaving the rows added so far.
        /// </summary>
        private void loadRules(List<List<string>> list)
        {

            _RoutingTable.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                if (i >= (int)windladeEnums.EWINDMODUL.E_NROFRULES)
                {
                    _allowToAddRoute = false;
                }
                else
                {
                    string strComment = "";
                    if (list.ElementAt(i).Count == 13)
                    {
                        strComment = list.ElementAt(i).ElementAt(12);
                    }

                    ruleDataGrid dataGridRow = new ruleDataGrid();
                    dataGridRow.dgRoutingNumber = (i + 1).ToString();
                    dataGridRow.dgStopPort = list.ElementAt(i).ElementAt(0).Replace(" ", "");
                    dataGridRow.dgStopChn = list.ElementAt(i).ElementAt(1).Replace(" ", "");
                    dataGridRow.dgStopNote = list.ElementAt(i).ElementAt(2).Replace(" ", "");
                    dataGridRow.dgRecvPort = list.ElementAt(i).ElementAt(3).Replace(" ", "");
                    dataGridRow.dgRecvChn = list.ElementAt(i).ElementAt(4).Replace(" ", "");
                    dataGridRow.dgStartNote = list.ElementAt(i).ElementAt(5).Replace(" ", "");
                    dataGridRow.dgEndNote = list.ElementAt(i).ElementAt(6).Replace(" ", "");
                    dataGridRow.dgStartBank = list.ElementAt(i).ElementAt(7).Replace(" ", "");
                    dataGridRow.dgEndBank = list.ElementAt(i).ElementAt(8).Replace(" ", "");
                    dataGridRow.dgFirstOut = list.ElementAt(i).ElementAt(9).Replace(" ", "");
                    dataGridRow.dgTransposition = list.ElementAt(i).ElementAt(10).Replace(" ", "");
                    dataGridRow.dgPlayMode = list.ElementAt(i).ElementAt(11).Replace(" ", "");
                    dataGridRow.dgComment = strComment;
                    dataGridRow.dgChecked = false;
                    _RoutingTable.Add(dataGridRow.copy());

                    if (_RoutingTable.Count() >= (int)windladeEnums.EWINDMODUL.E_NROFRULES)
                    {
                        _allowToAddRoute = false;
                    }
                    else
                    {
                        _allowToAddRoute = true;

                    }
                }
            }
        }
        /// <summary>
        /// Copies only pdAi and pdTi from the copied set into the current pipe, first locally and
        /// then on the module, and leaves the pipe's other values unchanged.
        /// </summary>
        public void ExecuteCmdCalibSetIParamSingle(object parameter)
        {
            int tInit = 0;
            int pInit = 0;
            tInit = _copyParamSet.pdTi;
            pInit = _copyParamSet.pdAi;
            _parameterList.ElementAt(_data._network.CurrentPipe).pdAi = pInit;
            _parameterList.ElementAt(_data._network.CurrentPipe).pdTi = tInit;
            _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_AI, 'W', _data._network.CurrentPipe, pInit, 0, 0, 10);
            _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_TI, 'W', _data._network.CurrentPipe, tInit, 0, 0, 10);   
            updateView(_data._network.CurrentPipe);
        }
        /// <summary>
        /// The bank is the current pipe divided by 12: pipe 30 gives bank 2, which is pipes 24 to
        /// 35. pdAi and pdTi of the copied set go to each of the twelve.
        /// </summary>
        public void ExecuteCmdCalibSetIParamBank(object parameter)
        {
            int bankNo = _data._network.CurrentPipe / 12;
            int tInt = 0;
            int pInt = 0;
            tInt = _copyParamSet.pdTi;
            pInt = _copyParamSet.pdAi;
            for (int i = 0; i < 12; i++)
            {
                _parameterList.ElementAt(bankNo * 12 + i).pdAi = pInt;
                _parameterList.ElementAt(bankNo * 12 + i).pdTi = tInt;
                _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_TI, 'W', (bankNo * 12 + i), tInt, 0, 0, 10);
                _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_AI, 'W', (bankNo * 12 + i), pInt, 0, 0, 10);
            }
            updateView(_data._network.CurrentPipe);
        }
        /// <summary>
        /// Copying initial values needs manual chirp calibration on, no tone calibration or chirp
        /// auto mode running, and a copied parameter set.
        /// </summary>
        public bool CanExecuteCalibChirpIParamCopied(object parameter)
        {
            return (_update.isConnected && _update.calibrationChirpAuto == false && _update.calibrationChirpStatus == true &&
               _update.calibrationTonStatus == false && CanAddSettings == true) ? true : false;
        }

        /// <summary>
        /// The calibration flag is read after the control has changed it. When off, service routing
        /// and chirp are switched off. When on, service routing goes off first, the service rule is
        /// written as route 63, and only then are service routing and chirp switched back on.
        /// </summary>
        public void ExecuteCmdCalibChirp(object parameter)
        {
            if (_update.calibrationChirpStatus == false)
            {
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_SERVICE_ACTIVE, 'W', 0, 0, 0, 0, 5);
                _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_CHIRP_ACTIVE, 'W', 0, 0, 0, 0, 5);
                _update.routingStatus = false;
            }
            else
            {
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_SERVICE_ACTIVE, 'W', 0, 0, 0, 0, 5);
                string strData = "";
                generateRouteString(_ServiceRouting, 63, ref strData);
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_SERVICE_ROUTE, 'W', strData, 50);
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_SERVICE_ACTIVE, 'W', 1, 0, 0, 0, 5);
                _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_CHIRP_ACTIVE, 'W', 1, 0, 0, 0, 5);
                _update.routingStatus = true;
            }
            // Dropping the copy disables the copy-to commands, and -1 is stored as the source pipe
            // number.
            CanAddSettings = false;
            _copySettings.setNumber(-1);
        }
        public bool CanExecuteCalibChirpManual(object parameter)
        {
            return (_update.isConnected && _update.calibrationTonStatus == false && _update.calibrationChirpAuto == false) ? true : false;
        }

        /// <summary>
        /// Like the single initial-value copy, but it also takes pdAr from the copied set.
        /// </summary>
        public void ExecuteCmdCalibSetChirpSingle(object parameter)
        {
            int tInit = 0;
            int pInit = 0;
            int repRel = 0;
            tInit = _copyParamSet.pdTi;
            pInit = _copyParamSet.pdAi;
            repRel = _copyParamSet.pdAr;
            _parameterList.ElementAt(_data._network.CurrentPipe).pdTi = tInit;
            _parameterList.ElementAt(_data._network.CurrentPipe).pdAi = pInit;
            _parameterList.ElementAt(_data._network.CurrentPipe).pdAr = repRel;
            _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_TI, 'W', _data._network.CurrentPipe, tInit, 0, 0, 10);
            _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_AI, 'W', _data._network.CurrentPipe, pInit, 0, 0, 10);
            _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_AR, 'W', _data._network.CurrentPipe, repRel, 0, 0, 10);
            updateView(_data._network.CurrentPipe);
        }
        /// <summary>
        /// Writes pdTi, pdAi and pdAr of the copied set into all twelve pipes of the current bank.
        /// </summary>
        public void ExecuteCmdCalibSetChirpBank(object parameter)
        {
            int bankNo = _data._network.CurrentPipe / 12;
            int tInit = 0;
            int pInit = 0;
            tInit = _copyParamSet.pdTi;
            pInit = _copyParamSet.pdAi;
            int repRel = _copyParamSet.pdAr;
            for (int i = 0; i < 12; i++)
            {
                _parameterList.ElementAt(bankNo * 12 + i).pdTi = tInit;
                _parameterList.ElementAt(bankNo * 12 + i).pdAi = pInit;
                _parameterList.ElementAt(bankNo * 12 + i).pdAr = repRel;
                _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_TI, 'W', (bankNo * 12 + i), tInit, 0, 0, 10);
                _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_AI, 'W', (bankNo * 12 + i), pInit, 0, 0, 10);
                _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_AR, 'W', (bankNo * 12 + i), repRel, 0, 0, 10);
            }
            updateView(_data._network.CurrentPipe);

        }

        /// <summary>
        /// Reads the auto flag after the control has changed it; switching on also sends the
        /// current pipe. In both cases the current pipe's pdAr is stored in pdCalib and any copied
        /// parameter set is dropped.
        /// </summary>
        public void ExecuteCmdCalibChirpAutoMode(object parameter)
        {
            if (_update.calibrationChirpAuto == true)
            {
                _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_INTERACTIVE_ACTIVE, 'W', 1, 0, 0, 0, 5);
                _NetWork.dataTransfer(EnumWind.eWindData.E_PIPE_NO, 'W', _data._network.CurrentPipe, 0, 0, 0, 5);
            }
            else
            {
                _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_INTERACTIVE_ACTIVE, 'W', 0, 0, 0, 0, 5);
            }
            _parameterList.ElementAt(_data._network.CurrentPipe).pdCalib = _parameterList.ElementAt(_data._network.CurrentPipe).pdAr;
            CanAddSettings = false;
            _copySettings.setNumber(-1);
 

        }
        /// <summary>
        /// Setting chirp values needs a copied set and no chirp or tone calibration running.
        /// </summary>
        public bool CanExecuteCalibSetChirpPoint(object parameter)
        {
            return (_update.isConnected && _update.calibrationChirpStatus == false &&  _update.calibrationTonStatus == false && CanAddSettings == true) ? true : false;
        }
        public bool CanExecuteCalibChirpAutoExclusive(object parameter)
        {
            return (_update.isConnected && _update.calibrationChirpStatus == false && _update.calibrationTonStatus == false) ? true : false;
        }
        /// <summary>
        /// For all twelve pipes of the current bank, staccato becomes tone + 8 and repetition tone
        /// + 20, each rounded down to a multiple of 4 and capped at 200. Tone 61 gives 69, rounded
        /// to 68, and 81, rounded to 80. Tone 190 gives 196 and 208, which is capped to 200.
        /// </summary>
        public void ExecuteCmdCalibSetRepStak(object param)
        {
            int stak = 0;
            int rep = 0;
            stak = _calibrationTon + 8;
            rep = 12 + stak;
            stak = stak / 4;
            stak = stak * 4;
            rep = rep / 4;
            rep = rep * 4;
            if (stak > 200)
                stak = 200;
            if (rep > 200)
                rep = 200;
            int bankNo = _data._network.CurrentPipe / 12;
            for (int i = 0; i < 12; i++)
            {
                _parameterList.ElementAt(bankNo * 12 + i).pdStak = stak;
                _parameterList.ElementAt(bankNo * 12 + i).pdRepi = rep;
                _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_STAK, 'W', (bankNo * 12 + i), stak, 0, 0, 10);
                _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_REP, 'W', (bankNo * 12 + i), rep, 0, 0, 10);
            }
            updateView(_data._network.CurrentPipe);
        }
        /// <summary>
        /// Stores the current calibration tone as the current bank's THC value; the change stays
        /// local here.
        /// </summary>
        public void ExecuteCmdSetTHC(object param)
        {
            int bankNo = _data._network.CurrentPipe / 12;
            int thcVal = _calibrationTon;
            setTHC(bankNo, thcVal);
        }
        public bool CanExecute_CalibrationModeTone(object parameter)
        {
            return (_update.isConnected && _update.calibrationTonStatus == true) ? true : false;

        }
        /// <summary>
        /// Bank numbers 0 to 7 map to thcA to thcH; any other number changes nothing.
        /// </summary>
        private void setTHC(int bankNo, int val)
        {
            switch (bankNo)
            {
                default: break;
                case 0: _thc.thcA = val; break;
                case 1: _thc.thcB = val;break;
                case 2: _thc.thcC = val;break;
                case 3: _thc.thcD = val;break;
                case 4: _thc.thcE = val;break;
                case 5: _thc.thcF = val;break;
                case 6: _thc.thcG = val;break;
                case 7: _thc.thcH = val;break;
            }
        }

        /// <summary>
        /// Runs after the tone calibration toggle has changed calibrationTonStatus. When on, the
        /// tone is sent divided by 4 (60 becomes 15) with pause or pulse activation chosen by
        /// calibMode, followed by the current pipe; any other mode sends only the pipe. When off,
        /// both activations are switched off.
        /// </summary>
        public void ExecuteCmdCalibTon(object parameter)
        {
            if (_update.calibrationTonStatus == true)
            {
                int dta = _calibrationTon / 4;
                if (_update.calibMode == ECALIBTON.E_CALIBTONPAUSE)
                {
                    _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_REACT_PAUSE_ACTIVE, 'W', 1, dta, 0, 0, 5);


                }
                else if (_update.calibMode == ECALIBTON.E_CALIBTONREPI)
                {
                    _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_REACT_PULSE_ACTIVE, 'W', 1, dta, 0, 0, 5);
                }
                _NetWork.dataTransfer(EnumWind.eWindData.E_PIPE_NO, 'W', _data._network.CurrentPipe, 0, 0, 0, 5);
            }
            else
            {
                _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_REACT_PAUSE_ACTIVE, 'W', 0, 0, 0, 0, 5);
                _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_REACT_PULSE_ACTIVE, 'W', 0, 0, 0, 0, 5);
            }
        }
        public bool CanExecuteCmdCalibTonExclusive(object parameter)
        {
            return (_update.isConnected && _update.calibrationChirpStatus == false && _update.calibrationChirpAuto == false) ? true : false;
        }
        /// <summary>
        /// Selects the current pipe, then sends the slider value divided by 4 and truncated to a
        /// short, so 1023 becomes 255. Nothing is sent when not connected, and a parameter that is
        /// not a Slider throws.
        /// </summary>
        public void ExecuteCmdSliderPWM(object parameter)
        {
            Slider slider = parameter as Slider;
            short dta16BitMsb = (short)(slider.Value / 4);
            int tag = int.Parse(slider.Tag.ToString());
            if (_update.isConnected == true)
            {
                _NetWork.dataTransfer(EnumWind.eWindData.E_PIPE_NO, 'W', _data._network.CurrentPipe, 0, 0, 0, 0);
                _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_REACT_VALUE, 'W', dta16BitMsb, 0, 0, 0, 0);
            }
        }
        /// <summary>
        /// Resends the activation when the tone mode changes while tone calibration is running.
        /// When calibration is off or there is no connection, nothing is sent.
        /// </summary>
        public void ExecuteCmdCalibTonMode(object parameter)
        {
            int dta = _calibrationTon / 4;
            if ((_update.calibrationTonStatus == true) && (_update.isConnected))
            {
                if (_update.calibMode == ECALIBTON.E_CALIBTONPAUSE)
                {
                    _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_REACT_PAUSE_ACTIVE, 'W', 1, dta, 0, 0, 5);

                }
                else if (_update.calibMode == ECALIBTON.E_CALIBTONREPI)
                {
                    _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_REACT_PULSE_ACTIVE, 'W', 1, dta, 0, 0, 5);
                }
                _NetWork.dataTransfer(EnumWind.eWindData.E_PIPE_NO, 'W', _data._network.CurrentPipe, 0, 0, 0,5);
            }
        }
        #region implementing the command interface.

        /// <summary>
        /// When routingStatus is off, service routing is switched off and the method returns.
        /// Otherwise the service rule is edited in a modal dialog. On confirm the rule is stored,
        /// sent as route 63 and activated; on cancel only the local routingStatus is cleared.
        /// </summary>
        public void ExecuteCmdRoutingCtrl(object parameter)
        {
            if (_update.routingStatus == false)
            {
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_SERVICE_ACTIVE, 'W', 0, 0, 0, 0, 0);
                return;
            }
            NewRuleWindow rule_service = new NewRuleWindow(_ServiceRouting, _extMidi.A, true, false);
            rule_service.Title = "Service Routing";
            rule_service.ShowDialog();
            if (rule_service.returnType == true)
            {
                _ServiceRouting = rule_service.returnData;
                string strData = "";
                generateRouteString(_ServiceRouting, 63, ref strData);
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_SERVICE_ROUTE, 'W', strData, 50);
                _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_SERVICE_ACTIVE, 'W', 1, 0, 0, 0, 5);
            }
            else
            {
                _update.routingStatus = false;
            }
        }
        /// <summary>
        /// Manual chirp calibration also sends _ServiceRouting, so editing service routing is
        /// blocked while chirp calibration is on.
        /// </summary>
        public bool CanExecuteCalibrationChirpService(object parameter)
        {
            return (_update.isConnected && _update.calibrationChirpStatus == false) ? true : false;
        }
        /// <summary>
        /// Each value is parsed and sent in its own try, so a field that does not parse skips only
        /// its own send. Nothing goes out unless connected with _modulHexSW 6. The channel is shown
        /// starting from 1 and sent starting from 0.
        /// </summary>
        public void ExecuteCmdMidiParameter(object parameter)
        {
            try
            {
                int channel = int.Parse(_uniDecoderMode.dgRecvChn);
                channel--;
                if (_update.isConnected && _modulHexSW == 6)
                    _NetWork.dataTransfer(EnumWind.eWindData.E_CONFIG_MIDI_CHN, 'W', 1, channel, 0, 0, 5);
            }
            catch { }
            try
            {
                int startNote = int.Parse(_uniDecoderMode.dgStartNote);
                if (_update.isConnected && _modulHexSW == 6)
                    _NetWork.dataTransfer(EnumWind.eWindData.E_CONFIG_FIRST_NOTE, 'W', 1, startNote, 0, 0, 5);
            }
            catch { }
            try
            {
                int playMode = int.Parse(_uniDecoderMode.dgPlayMode);
                if (_update.isConnected && _modulHexSW == 6)
                    _NetWork.dataTransfer(EnumWind.eWindData.E_CONFIG_PLYMODE_PITCH, 'W', 1, playMode, 0, 0, 5);
            }
            catch { }
        }
        /// <summary>
        /// Sends 1 when ACTIVE is selected and 0 for any other choice.
        /// </summary>
        public void ExecuteCmdGlobalAllNotesOff(object parameter)
        {
            if (_GlobalAllNotesOff.Selected == ERESETALLNOTESOFF.ACTIVE)
            {
                _NetWork.dataTransfer(EnumWind.eWindData.E_GLOBALALLNOTESOFF, 'W', 1, 0, 0, 0, 5);
            }
            else
            {
                _NetWork.dataTransfer(EnumWind.eWindData.E_GLOBALALLNOTESOFF, 'W', 0, 0, 0, 0, 5);
            }
        }
        public void ExecuteCmdANO(object parameter)
        {
            sendBoolPropertyToModul(_ano, EnumWind.eWindData.E_CONFIG_ALLNOTESOFF);
        }
        public void ExecuteCmdNoffStrict(object parameter)
        {
            sendBoolPropertyToModul(_nOffS, EnumWind.eWindData.E_CONFIG_NOTESTRICT);
        }
        /// <summary>
        /// modusNetTx also refreshes slider visibility, so this updates the view as well as the
        /// module.
        /// </summary>
        public void ExecuteCmdModus(object parameter)
        {
            _NetWork.dataTransfer(EnumWind.eWindData.E_CONFIG_MODUS, 'W', 0, modusNetTx(), 0, 0, 5);
        }
        /// <summary>
        /// Ramp and damp come from _para, the entry at _currentNo, but are addressed to
        /// _data._network.CurrentPipe. The two point at the same pipe once updateView has run for
        /// it.
        /// </summary>
        public void ExecuteCmdDynamicFunc(object parameter)
        {
            _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_DYN_MODE_RAMP, 'W', _data._network.CurrentPipe, (int)_para.pdRamp, 0, 0, 5);
            _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_DYN_MODE_DAMP, 'W', _data._network.CurrentPipe, (int)_para.pdDamp, 0, 0, 5);
            changeVisibilityBasedOnModus();
        }
        public bool CanExecuteCmdDynamic(object parameter)
        {
            return (_update.isConnected && _update.dynamicStatus) ? true : false;
        }
        public bool CanExecuteCmdCopyTo(object parameter)
        {
            return CanAddSettings;
        }
        /// <summary>
        /// The clone keeps the copy stable while this pipe is edited further. The source pipe and
        /// module are recorded, the copy-to commands become available, and CommandCopySettingsEvent
        /// carries "SET:" plus this module's address.
        /// </summary>
        public void ExecuteCmdCopyParams(object parameter)
        {
            _copyParamSet = _parameterList.ElementAt(_data._network.CurrentPipe).Clone();
            _copySettings.setNumber(_data._network.CurrentPipe);
            _copySettings.CopiedFromModul = _ipData.IpModulInfo;
            CanAddSettings = true;
            OnCommandCopySettings("SET:" + _ipData.IpModulInfo);
        }

        #region CMD COPY ISRD TO ALL
        /// <summary>
        /// localCopy starts with the source values, and each ISRD value that should not be copied
        /// is reset to the target pipe's own. A hidden slider always keeps the target's value; a
        /// visible one keeps it when getISRDcopy for its letter is false. _controlVisible.A covers
        /// pdTi and pdTd (E and H), B covers pdAi (A), C covers pdAr and pdTr (B and F), D covers
        /// pdAs (C), E covers pdTs (G), and F covers pdAd (D).
        /// </summary>
        private void whichIsrdParamToCopy(int pipeNo, paramDataSet localCopy)
        {
            if (_controlVisible.A == false)
            { localCopy.pdTi = _parameterList[pipeNo].pdTi; localCopy.pdTd = _parameterList[pipeNo].pdTd; }
            else
            {
                if (_copySettings.getISRDcopy('E') == false) localCopy.pdTi = _parameterList[pipeNo].pdTi;
                if (_copySettings.getISRDcopy('H') == false) localCopy.pdTd = _parameterList[pipeNo].pdTd;
            }
            if ((_controlVisible.B == false) || (_copySettings.getISRDcopy('A') == false)) localCopy.pdAi = _parameterList[pipeNo].pdAi;
            if (_controlVisible.C == false) { localCopy.pdAr = _parameterList[pipeNo].pdAr; localCopy.pdTr = _parameterList[pipeNo].pdTr; }
            else
            {
                if (_copySettings.getISRDcopy('B') == false) localCopy.pdAr = _parameterList[pipeNo].pdAr;
                if (_copySettings.getISRDcopy('F') == false) localCopy.pdTr = _parameterList[pipeNo].pdTr;
            }
            if ((_controlVisible.D == false) || (_copySettings.getISRDcopy('C') == false)) localCopy.pdAs = _parameterList[pipeNo].pdAs;
            if ((_controlVisible.E == false) || (_copySettings.getISRDcopy('G') == false)) localCopy.pdTs = _parameterList[pipeNo].pdTs;
            if ((_controlVisible.F == false) || (_copySettings.getISRDcopy('D') == false)) localCopy.pdAd = _parameterList[pipeNo].pdAd;
        }
        /// <summary>
        /// Starts from a clone of the copied set and, for each CopySelect group that is false, puts
        /// back the target pipe's own values. A is the ISRD group, B velocity, C staccato and
        /// repetition, and D ramp and damp. Fields outside these groups come from the copied set.
        /// The result is stored, and the whole pipe record is sent.
        /// </summary>
        public void ExecuteCmdCopyToSinglePipe(object parameter)
        {
            paramDataSet localCopy = _copyParamSet.Clone();
            int pipe = _data._network.CurrentPipe;
            if (_copySettings.CopySelect.A == false)       //copy ISRD
            {
                localCopy.pdAi = _parameterList[pipe].pdAi;
                localCopy.pdAr = _parameterList[pipe].pdAr;
                localCopy.pdAs = _parameterList[pipe].pdAs;
                localCopy.pdAd = _parameterList[pipe].pdAd;
                localCopy.pdTi = _parameterList[pipe].pdTi;
                localCopy.pdTr = _parameterList[pipe].pdTr;
                localCopy.pdTs = _parameterList[pipe].pdTs;
                localCopy.pdTd = _parameterList[pipe].pdTd;
            }
            else
            {
                whichIsrdParamToCopy(pipe, localCopy);      //not copy what is not visible

            }
            if (_copySettings.CopySelect.B == false)       //copy velocity
            {
                localCopy.pdVelMin = _parameterList[pipe].pdVelMin;
                localCopy.pdVelMax = _parameterList[pipe].pdVelMax;
            }
            if (_copySettings.CopySelect.C == false)       //copy stacatto repetition
            {
                localCopy.pdStak = _parameterList[pipe].pdStak;
                localCopy.pdRepi = _parameterList[pipe].pdRepi;
            }
            if (_copySettings.CopySelect.D == false)       //copy dynamic
            {
                localCopy.pdRamp = _parameterList[pipe].pdRamp;
                localCopy.pdDamp = _parameterList[pipe].pdDamp;
            }
            // Stored as a further clone, so the list entry is not the same object that was just
            // edited.
            _parameterList[pipe] = localCopy.Clone();
            _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_ALL_SINGLE_PIPE, 'W', singlePipeParamToString(pipe, HasExtendedParameters), 50);
            updateView(pipe);
        }
        /// <summary>
        /// localCopy is cloned once for the whole bank and reused. This works because each group is
        /// either restored from every pipe or left as the source values, and the choice depends
        /// only on flags. Each entry gets its own clone, since localCopy changes again on the next
        /// pass.
        /// </summary>
        public void ExecuteCmdCopyToBank(object parameter)
        {
            paramDataSet localCopy = _copyParamSet.Clone();
            int bankNo = _data._network.CurrentPipe / 12;
            for (int i = 0; i < 12; i++)
            {
                if (_copySettings.CopySelect.A == false)       //copy ISRD
                {
                    localCopy.pdAi = _parameterList[(bankNo * 12) + i].pdAi;
                    localCopy.pdAr = _parameterList[(bankNo * 12) + i].pdAr;
                    localCopy.pdAs = _parameterList[(bankNo * 12) + i].pdAs;
                    localCopy.pdAd = _parameterList[(bankNo * 12) + i].pdAd;
                    localCopy.pdTi = _parameterList[(bankNo * 12) + i].pdTi;
                    localCopy.pdTr = _parameterList[(bankNo * 12) + i].pdTr;
                    localCopy.pdTs = _parameterList[(bankNo * 12) + i].pdTs;
                    localCopy.pdTd = _parameterList[(bankNo * 12) + i].pdTd;
                }else whichIsrdParamToCopy((bankNo * 12) + i, localCopy);

                if (_copySettings.CopySelect.B == false)       //copy velocity
                {
                    localCopy.pdVelMin = _parameterList[(bankNo * 12) + i].pdVelMin;
                    localCopy.pdVelMax = _parameterList[(bankNo * 12) + i].pdVelMax;
                }
                if (_copySettings.CopySelect.C == false)       //copy stacatto repetition
                {
                    localCopy.pdStak = _parameterList[(bankNo * 12) + i].pdStak;
                    localCopy.pdRepi = _parameterList[(bankNo * 12) + i].pdRepi;
                }
                if (_copySettings.CopySelect.D == false)       //copy dynamic
                {
                    localCopy.pdRamp = _parameterList[(bankNo * 12) + i].pdRamp;
                    localCopy.pdDamp = _parameterList[(bankNo * 12) + i].pdDamp;
                }
                _parameterList[(bankNo * 12) + i] = localCopy.Clone();
                _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_ALL_SINGLE_PIPE, 'W', singlePipeParamToString((bankNo * 12) + i, HasExtendedParameters), 50);

            }
            updateView(_data._network.CurrentPipe);
        }
        /// <summary>
        /// Asks for confirmation with No as the default. It then runs on a worker thread over all
        /// E_WNROFPIPES pipes, with a fresh clone per pipe, sending each record. After the last
        /// pipe it waits 2000 ms before refreshing the view.
        /// </summary>
        public void ExecuteCmdCopyToAllPipe(object parameter)
        {
            string warning;
            string caption;
            switch (Thread.CurrentThread.CurrentUICulture.ToString())
            {
                case "de-DE":
                    caption = "Wollen Sie ALLE Ausgänge überschreiben?";
                    warning = "Warnung";
                    break;
                case "en":
                    caption = "Do you want to overwrite ALL outputs?";
                    warning = "Warning";
                    break;
                default:
                    caption = "Do you want to overwrite ALL outputs?";
                    warning = "Warning";
                    break;
            }
            MessageBoxResult result = System.Windows.MessageBox.Show(caption, warning, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning, MessageBoxResult.No);
            if (result == MessageBoxResult.Yes)
            {
                Task.Run(() =>
                {
                    for (int i = 0; i < (int)windladeEnums.EWINDMODUL.E_WNROFPIPES; i++)
                    {
                        paramDataSet localCopy = _copyParamSet.Clone();
                        if (_copySettings.CopySelect.A == false)       //copy ISRD
                        {
                            localCopy.pdAi = _parameterList[i].pdAi;
                            localCopy.pdAr = _parameterList[i].pdAr;
                            localCopy.pdAs = _parameterList[i].pdAs;
                            localCopy.pdAd = _parameterList[i].pdAd;
                            localCopy.pdTi = _parameterList[i].pdTi;
                            localCopy.pdTr = _parameterList[i].pdTr;
                            localCopy.pdTs = _parameterList[i].pdTs;
                            localCopy.pdTd = _parameterList[i].pdTd;
                        }
                        else
                        {
                            whichIsrdParamToCopy(i, localCopy);      //not copy what is not visible
                        }
                        if (_copySettings.CopySelect.B == false)       //copy velocity
                        {
                            localCopy.pdVelMin = _parameterList[i].pdVelMin;
                            localCopy.pdVelMax = _parameterList[i].pdVelMax;
                        }
                        if (_copySettings.CopySelect.C == false)       //copy stacatto repetition
                        {
                            localCopy.pdStak = _parameterList[i].pdStak;
                            localCopy.pdRepi = _parameterList[i].pdRepi;
                        }
                        if (_copySettings.CopySelect.D == false)       //copy dynamic
                        {
                            localCopy.pdRamp = _parameterList[i].pdRamp;
                            localCopy.pdDamp = _parameterList[i].pdDamp;
                        }
                        _parameterList[i] = localCopy.Clone();
                        _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_ALL_SINGLE_PIPE, 'W', singlePipeParamToString(i, HasExtendedParameters), 50);
                    }
                    System.Threading.Thread.Sleep(2000);

                    updateView(_data._network.CurrentPipe);
                });
            }
        }
        #endregion
        /// <summary>
        /// After confirmation, IsForcedReset is set before the reset is sent and the disconnect
        /// event is raised, so handlers already see it. The caption is German for every culture
        /// except "en".
        /// </summary>
        public void ExecuteCmdModulReset(object parameter)
        {

            string warning = "Warning";
            string caption;
            switch (Thread.CurrentThread.CurrentUICulture.ToString())
            {
                case "de-DE":
                    caption = "Wollen Sie das Modul wirklich zurücksetzen? Alle ungespeicherten Einstellungen gehen verloren.";
                    break;
                case "en":
                    caption = "Do you really want to reset the module? All unsaved settings will be lost.";
                    break;
                default:
                    caption = "Wollen Sie das Modul wirklich zurücksetzen? Alle ungespeicherten Einstellungen gehen verloren.";
                    break;
            }
            MessageBoxResult result = System.Windows.MessageBox.Show(caption, warning, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning, MessageBoxResult.No);
            if (result == MessageBoxResult.Yes)
            {
                IsForcedReset = true;
                _NetWork.dataTransfer(EnumWind.eWindData.E_MODUL_RESET, 'W', 1, 0, 0, 0, 0);
                OnCommandDisconnect("DISCONNECT");

            }
        }
        /// <summary>
        /// Sends the touch command with a null text, then the save command, and shows the
        /// confirmation at once, without waiting for any reply from the module.
        /// </summary>
        public void ExecuteCmdModulSave(object parameter)
        {
            _NetWork.dataTransfer(EnumWind.eWindData.E_FILE_TOUCH_DATE, 'W', (string)null, 20);
            _NetWork.dataTransfer(EnumWind.eWindData.E_FILE_SAVE, 'W', 1, 0, 0, 0, 0);

            string msg;
            string titel;
            switch (Thread.CurrentThread.CurrentUICulture.ToString())
            {
                case "de-DE":
                    msg = "Einstellungen wurden gespeichert.";
                    titel = "Hinweis";
                    break;
                case "en":
                    msg = "Settings saved.";
                    titel = "Information";
                    break;
                default:
                    msg = "Einstellungen wurden gespeichert.";
                    titel = "Hinweis";
                    break;
            }
            System.Windows.MessageBox.Show(msg, titel, MessageBoxButton.OK, MessageBoxImage.Information);
        }
        /// <summary>
        /// Saves the parameter list, the modes and both flag sets on a worker thread, so the view
        /// is not blocked.
        /// </summary>
        public void ExecuteCmdExport(object parameter)
        {
            Task.Run(() =>
            {
                _data._file.saveProgramSettings(_parameterList, _modus, _nOffS, _ano);
            });
        }


        /// <summary>
        /// Binary encodes the anoo, nOffstrict, dynTransform, output constellations boolean properties to one 32bit int 
        /// before sending the data to the module
        /// </summary>
        /// <param name="data"></param>
        private void sendBoolPropertyToModul(boolProperty data, EnumWind.eWindData command)
        {
            // Bit i holds flag A to H: with A and C set the value is 1 + 4 = 5, and with all eight
            // set it is 255. The value goes out as the second data argument, preceded by 1.
            int netTx = 0;
            //modus netTx
            for (int i = 0; i < 8; i++)
            {
                switch (i)
                {
                    case 0:
                        if (data.A == true)
                        {
                            netTx = netTx + 1;
                        }
                        break;
                    case 1:
                        if (data.B == true)
                        {
                            netTx = netTx + 2;
                        }
                        break;
                    case 2:
                        if (data.C == true)
                        {
                            netTx = netTx + 4;
                        }
                        break;
                    case 3:
                        if (data.D == true)
                            netTx = netTx + 8;
                        break;
                    case 4:
                        if (data.E == true)
                            netTx = netTx + 16;
                        break;
                    case 5:
                        if (data.F == true)
                            netTx = netTx + 32;
                        break;
                    case 6:
                        if (data.G == true)
                            netTx = netTx + 64;
                        break;
                    case 7:
                        if (data.H == true)
                            netTx = netTx + 128;
                        break;
                }
            }
            _NetWork.dataTransfer(command, 'W', 1, netTx, 0, 0, 5);
        }

        /// <summary>
        /// Convert the Modus for the selected Fx Button into a binary packed order to send this to the moudle 
        /// through the W-CAN / W-Net bus so the module can decode the binary encoded information for the GUI
        /// </summary>
        /// <returns>An int with a binary structure, every Fx modus is stored in 4 bits</returns>
        private int modusNetTx()
        {
            // Each bank mode takes four bits, from A in bits 0 to 3 up to H in bits 28 to 31. For
            // example, A = 1 and B = 2 give 1 + (2 << 4) = 33. A mode above 15 spills into the
            // next bank's bits, and an H of 8 or more makes the result negative.
            int netTx = 0;
            //modus netTx
            for (int i = 0; i < 8; i++)
            {
                switch (i)
                {
                    case 0:
                        netTx = netTx + (int)_modus.A;
                        break;
                    case 1:
                        netTx = netTx + (((int)_modus.B) << 4);
                        break;
                    case 2:
                        netTx = netTx + (((int)_modus.C) << 8);
                        break;
                    case 3:
                        netTx = netTx + (((int)_modus.D) << 12);
                        break;
                    case 4:
                        netTx = netTx + (((int)_modus.E) << 16);
                        break;
                    case 5:
                        netTx = netTx + (((int)_modus.F) << 20);
                        break;
                    case 6:
                        netTx = netTx + (((int)_modus.G) << 24);
                        break;
                    case 7:
                        netTx = netTx + (((int)_modus.H) << 28);
                        break;
                }
            }

            //update visibility of the ISRD sliders
            changeVisibilityBasedOnModus();
            return netTx;
        }
        /// <summary>
        /// loadProgramSettings fills the modes and flags and returns the list to use; only if
        /// accepted is set does anything get sent. The pipe records go out on a worker thread.
        /// After that the view returns to pipe 0, waits 500 ms, and refreshes labels, parameters
        /// and visibility.
        /// </summary>
        public void ExecuteCmdImport(object parameter)
        {
            bool accepted = false;


            _parameterList = _data._file.loadProgramSettings(_parameterList, _modus, _nOffS, _ano, ref accepted);
            SetParameterAll = _parameterList;
            if (accepted == true)
            {
                _NetWork.dataTransfer(EnumWind.eWindData.E_CONFIG_MODUS, 'W', 0, modusNetTx(), 0, 0, 5);
                sendBoolPropertyToModul(_ano, EnumWind.eWindData.E_CONFIG_ALLNOTESOFF);
                sendBoolPropertyToModul(_nOffS, EnumWind.eWindData.E_CONFIG_NOTESTRICT);
                Task.Run(() =>
                {
                    for (int i = 0; i < (int)windladeEnums.EWINDMODUL.E_WNROFPIPES; i++)
                    {
                        _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_ALL_SINGLE_PIPE, 'W', singlePipeParamToString(i, HasExtendedParameters), 40);
                    }

                    _data._network.CurrentPipe = 0;
                    System.Threading.Thread.Sleep(500);
                    _text.setNumber(0);
                    updateView(_data._network.CurrentPipe);
                    changeVisibilityBasedOnModus();
                });
            }
        }

        /// <summary>
        /// The parameter must be a ToggleButton. Checked sends 1 and sets dynamicStatus false;
        /// unchecked sends 0 and sets it true. The note-off commands gated by CanExecuteCmdDynamic
        /// are therefore available while the button is unchecked.
        /// </summary>
        public void ExecuteCmdDynamicOnOff(object parameter)
        {
            if ((parameter as ToggleButton).IsChecked == true)
            {
                _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_DYN_ACTIVE, 'W', 1, 0, 0, 0, 0);
                _update.dynamicStatus = false;
            }
            else
            {
                _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_DYN_ACTIVE, 'W', 0, 0, 0, 0, 0);
                _update.dynamicStatus = true;
            }
        }
        public bool CanExecuteCmdIsConnected(object parameter)
        {
            return _update.isConnected;
        }

        /// <summary>
        /// Defines the condition whether pipe navigator button are active or disabled
        /// connection status and calibration with Chirp
        /// </summary>
        public bool CanExecuteCmdPrevNext(object parameter)
        {
            return (_update.isConnected && _update.calibrationChirpStatus == false) ? true : false;
        }

        /// <summary>
        /// executing the previous and the next pipe in steps of 1 or
        /// jumping in the same register of the previous or the next bank jump in the 
        /// steep of 12 or 15 pipes
        /// </summary>
        /// <param name="parameter">The Button with an int parameter containing infomations
        /// about the direction and the steep size.</param>
        public void ExecuteCmdPrevNext(object parameter)
        {
            // Tag holds the signed step as text. Past the last pipe the index wraps to 0; below 0
            // it wraps to pipe 95 in bank 7.
            int incPip = int.Parse((parameter as Button).Tag as string);
            int pipeNumber = _data._network.CurrentPipe, pipeBank = 0;
            int act_pipe = pipeNumber + incPip;

            if (act_pipe >= (int)windladeEnums.EWINDMODUL.E_WNROFPIPES)
            {
                pipeBank = 0;
                act_pipe = 0;
            }
            else if (act_pipe < 0)
            {
                act_pipe = 95;
                pipeBank = 7;
            }
            else
            {
                pipeBank = act_pipe / 12;
            }

            //even numbers for register switching in the same bank
            if (incPip == -12 || incPip == 12)
            {
                //if you use the repeat function the pipe number is expexted to be 12 left or 12 right because it is switching
                //the register in the same bank and not switch between the banks
                //therefore the equlation to switch within the bank is done here
                act_pipe = pipeBank * 12;
            }
            // With a step of 12 or -12, the result is the first pipe of the target bank. Pipe 30
            // plus 12 gives 42, which is bank 3, so pipe 36; pipe 5 minus 12 wraps to 95, bank 7,
            // so pipe 84.
            _data._network.CurrentPipe = act_pipe;
            // The pipe number is sent twice before the full record of the new pipe is requested.
            _NetWork.dataTransfer(EnumWind.eWindData.E_PIPE_NO, 'W', act_pipe, 0, 0, 0, 10);
            _NetWork.dataTransfer(EnumWind.eWindData.E_PIPE_NO, 'W', act_pipe, 0, 0, 0, 10);
            _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_ALL_SINGLE_PIPE, 'R', act_pipe, 0, 0, 0, 10);
            changeVisibilityBasedOnModus();
            _text.setNumber(_data._network.CurrentPipe);
        }

        /// <summary>
        /// Looks up the current bank's mode by calling its getter by name: pipe 30 is bank 2,
        /// letter C, getter get_C. The current pipe must lie in a bank whose letter has a getter on
        /// modus, because otherwise GetMethod returns null. All 24 flags are cleared first, and
        /// then the mode sets its own sliders and images.
        /// </summary>
        public void changeVisibilityBasedOnModus()
        {
            int bankNumber = _data._network.CurrentPipe / 12;
            char bankChar = (char)('A' + bankNumber);
            string method = "get_" + bankChar;
            object currMod = _modus.GetType().GetMethod(method).Invoke(_modus, null);
            _controlVisible.A = false;
            _controlVisible.B = false;
            _controlVisible.C = false;
            _controlVisible.D = false;
            _controlVisible.E = false;
            _controlVisible.F = false;
            _controlVisible.G = false;
            _controlVisible.H = false;
            _imageVisible1.A = false;
            _imageVisible1.B = false;
            _imageVisible1.C = false;
            _imageVisible1.D = false;
            _imageVisible1.E = false;
            _imageVisible1.F = false;
            _imageVisible1.G = false;
            _imageVisible1.H = false;
            _imageVisible2.A = false;
            _imageVisible2.B = false;
            _imageVisible2.C = false;
            _imageVisible2.D = false;
            _imageVisible2.E = false;
            _imageVisible2.F = false;
            _imageVisible2.G = false;
            _imageVisible2.H = false;
            switch ((EMODUS)currMod)
            {
                default: break;
                case EMODUS.E_MSTANDARD:
                    {
                        _imageVisible2.E = true;
                    } break;
                // Ramp selects one of three input images and damp one of three output images; any
                // other value shows none of them.
                case EMODUS.E_MDYNAMIC:
                    {
                        //Modus with values for the vue
                        _controlVisible.A = true;
                        _controlVisible.B = true;
                        _controlVisible.C = true;
                        _controlVisible.D = true;
                        _controlVisible.F = true;
                        _controlVisible.G = true;
                        _imageVisible1.A = true;
                        switch (_para.pdRamp)
                        {
                            case EDYNAMIC.E_DINDELAY:
                                _imageVisible1.C = true;
                                break;
                            case EDYNAMIC.E_DINLINEAR:
                                _imageVisible1.D = true;
                                break;
                            case EDYNAMIC.E_DINQUADRATIC:
                                _imageVisible1.E = true;
                                break;
                        }
                        _imageVisible1.F = true;
                        switch (_para.pdDamp)
                        {
                            case EDYNAMIC.E_DOUTDELAY:
                                _imageVisible2.A = true;
                                break;
                            case EDYNAMIC.E_DOUTLINEAR:
                                _imageVisible2.C = true;
                                break;
                            case EDYNAMIC.E_DOUTQUADRATIC:
                                _imageVisible2.D = true;
                                break;
                        }
                    } break;
                // Like E_MDYNAMIC, but without slider F, with input image G instead of F, and with
                // a different set of output images.
                case EMODUS.E_MDYNAMIC2:
                    {
                        _controlVisible.A = true;
                        _controlVisible.B = true;
                        _controlVisible.C = true;
                        _controlVisible.D = true;
                        _controlVisible.G = true;
                        _imageVisible1.A = true;
                        _imageVisible1.G = true;
                        switch (_para.pdRamp)
                        {
                            case EDYNAMIC.E_DINDELAY:
                                _imageVisible1.C = true;
                                break;
                            case EDYNAMIC.E_DINLINEAR:
                                _imageVisible1.D = true;
                                break;
                            case EDYNAMIC.E_DINQUADRATIC:
                                _imageVisible1.E = true;
                                break;
                        }
                        switch (_para.pdDamp)
                        {
                            case EDYNAMIC.E_DOUTDELAY:
                                _imageVisible2.B = true;
                                break;
                            case EDYNAMIC.E_DOUTLINEAR:
                                _imageVisible2.F = true;
                                break;
                            case EDYNAMIC.E_DOUTQUADRATIC:
                                _imageVisible2.G = true;
                                break;
                        }
                    }
                    break;
                // Like E_MDYNAMIC2, but without slider C and without the ramp images.
                case EMODUS.E_MVELOCITY:
                    {
                        _controlVisible.A = true;
                        _controlVisible.B = true;
                        _controlVisible.D = true;
                        _controlVisible.G = true;
                        _imageVisible1.A = true;
                        _imageVisible1.G = true;
                        switch (_para.pdDamp)
                        {
                            case EDYNAMIC.E_DOUTDELAY:
                                _imageVisible2.B = true;
                                break;
                            case EDYNAMIC.E_DOUTLINEAR:
                                _imageVisible2.F = true;
                                break;
                            case EDYNAMIC.E_DOUTQUADRATIC:
                                _imageVisible2.G = true;
                                break;
                        }
                    }
                    break;
                case EMODUS.E_MPERKUSSIV:
                    _controlVisible.A = true;
                    _controlVisible.D = true;
                    _controlVisible.E = true;
                    _imageVisible1.B = true;
                    _imageVisible1.H = true;
                    break;
                case EMODUS.E_MSTATIC:
                    _controlVisible.D = true;
                    _imageVisible1.F = true;
                    break;
            }

            //Set additional views like Global NoteOff and show up of Routing settings.
            switch (_modulHexSW)
            {
                // Only a _modulHexSW of 7 or 8 shows global notes off and the routing view; every
                // other value hides both.
                case 0x07:
                case 0x08: _GlobalAllNotesOff.Visible = true; IsRoutingVisible = true; break;
                default: _GlobalAllNotesOff.Visible = false; IsRoutingVisible = false; break;
            }
        }
        /// <summary>
        /// Tags 14 to 21 are the THC sliders and send all THC values as one text. Other tags below
        /// 12 are sent as the command number itself, cast to eWindData, for the current pipe.
        /// During chirp calibration, tags 12 and 13 send nothing, and tags above 21 write pdAr,
        /// plus pdAs unless the bank is in E_MDYNAMIC. The slider value is truncated to a short.
        /// </summary>
        public void ExecuteCmdSlider(object parameter)
        {
            Slider slider = (Slider)parameter;
            short dta16Bit = (short)slider.Value;
            int tag = int.Parse(slider.Tag.ToString());
            if (_update.isConnected)
            {

                if (tag >= 14 && tag <= 21)
                {
                    _NetWork.dataTransfer(EnumWind.eWindData.E_CONFIG_THC, 'W', _thc.ThcToString(_thc), 0);

                }
                else
                {
                    // The bank letter comes from the label in _text, not from CurrentPipe.
                    char tempChar = _text.bankNo[0];
                    string method = "get_" + tempChar.ToString();
                    object currMod = _modus.GetType().GetMethod(method).Invoke(_modus, null);
                    if (_update.calibrationChirpStatus == true || _update.calibrationChirpAuto == true)
                    {
                        if (tag < 12)
                        {
                            _NetWork.dataTransfer((EnumWind.eWindData)tag, 'W', _data._network.CurrentPipe, dta16Bit, 0, 0, 0);
                        }
                        else if (tag != 12 && tag != 13 && tag != 14)
                        {
                            if ((EMODUS)currMod == EMODUS.E_MDYNAMIC)
                            {
                                _parameterList[_data._network.CurrentPipe].pdAr = dta16Bit;
                                _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_AR, 'W', _data._network.CurrentPipe, dta16Bit, 0, 0, 0);
                            }
                            else
                            {
                                _parameterList[_data._network.CurrentPipe].pdAr = dta16Bit;
                                _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_AR, 'W', _data._network.CurrentPipe, dta16Bit, 0, 0, 0);
                                _parameterList[_data._network.CurrentPipe].pdAs = dta16Bit;
                                _NetWork.dataTransfer(EnumWind.eWindData.E_PARAM_AS, 'W', _data._network.CurrentPipe, dta16Bit, 0, 0, 0);
                            }
                        }
                    }
                    else
                    {
                        if (tag < 12)
                        {
                            _NetWork.dataTransfer((EnumWind.eWindData)tag, 'W', _data._network.CurrentPipe, dta16Bit, 0, 0, 0);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Switches off service routing, chirp, all calibrations and solo/mute on the module before
        /// raising the disconnect event.
        /// </summary>
        public void ExecuteCmdDisConnect(object parameter)
        {
            _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_SERVICE_ACTIVE, 'W', 0, 0, 0, 0, 5);
            _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_CHIRP_ACTIVE, 'W', 0, 0, 0, 0, 5);
            _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_ALL_ACTIVE, 'W', 0, 0, 0, 0, 5);
            _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_MUTE_AND_SOLO_ACTIVE, 'W', 0, 0, 0, 0, 5); //Disable SoloMute
            OnCommandDisconnect("DISCONNECT");
        }
        /// <summary>
        /// Sends the same switch-offs as a disconnect but raises no event, and clears the matching
        /// local flags so the commands they gate update.
        /// </summary>
        public void StopAllCalibrations()
        {
            _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_SERVICE_ACTIVE, 'W', 0, 0, 0, 0, 5);
            _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_CHIRP_ACTIVE, 'W', 0, 0, 0, 0, 5);
            _NetWork.dataTransfer(EnumWind.eWindData.E_CALIB_ALL_ACTIVE, 'W', 0, 0, 0, 0, 5);
            _NetWork.dataTransfer(EnumWind.eWindData.E_RULES_MUTE_AND_SOLO_ACTIVE, 'W', 0, 0, 0, 0, 5); //Disable SoloMute

            _update.calibrationTonStatus = false;
            _update.calibrationChirpStatus = false;
            _update.calibrationChirpAuto = false;
            _update.isSoloMute = false;
        }
        #endregion

        /// <summary>
        /// Constructor for a module addressed by its IP address
        /// </summary>
        /// <param name="ipAddress"></param>
        public ModulViewModel(string ipAddress)
        {

            InitCommands();
            // _IRSD is built before HasExtendedParameters is set, because that setter writes the
            // time entries of this array.
            _IRSD = new IRSD[]{
             new IRSD(windladeEnums.EPARAMETER.E_AI,	1023,0,1023), 
             new IRSD(windladeEnums.EPARAMETER.E_TI,    20, 0,220), 
             new IRSD(windladeEnums.EPARAMETER.E_AR,    1023, 0, 1023),
             new IRSD(windladeEnums.EPARAMETER.E_TR,    20, 0, 220), 
             new IRSD(windladeEnums.EPARAMETER.E_AS,	1023, 0, 1023), 
             new IRSD(windladeEnums.EPARAMETER.E_TS,    20, 0, 220), 
             new IRSD(windladeEnums.EPARAMETER.E_AD,	1023, 0, 1023), 
             new IRSD(windladeEnums.EPARAMETER.E_TD,    20, 0, 220), 
             new IRSD(windladeEnums.EPARAMETER.E_STAKKATO,	0, 0, 200), 
             new IRSD(windladeEnums.EPARAMETER.E_REPETITION,	0, 0, 200), 
             new IRSD(windladeEnums.EPARAMETER.E_VELOMIN,	0, 0, 127), 
             new IRSD(windladeEnums.EPARAMETER.E_VELOMAX,	127, 0, 127), 
             new IRSD(windladeEnums.EPARAMETER.E_PERKAMPLITUDE,	1023, 0, 1023), 
             new IRSD(windladeEnums.EPARAMETER.E_CALIBRATIO, 0, 0, 1023)};

            IsInMode9 = false;
            // Starts with extended parameters, so times use the two-char form and the 9999 limit.
            HasExtendedParameters = true;
            CopyInformation = new CopyInformation();
            _pageSettings = new ConfigurationPageData();
            _ipData = new IpGridData();
            _ipData.IpModulInfo = ipAddress;
            _ServiceRouting = new ruleDataGrid(true);
            _modulHexSW = 0;
            CanAddSettings = false;
            _isRouteCopied = false;
            _isRouteSelected = false;
            _CopiedRoutingTable = new ObservableCollectionExtended<ruleDataGrid>();
            _discoverModul = new List<string>();
            _chestName = new classText("NEW");
            _projectNo = new classText("1");
            _routingVersion = new classText("1");
            _SoloMute = new SoloMute() { Selected = ESOLOMUTE.E_DEACTIVE };
            _RoutingTable = new ObservableCollectionExtended<ruleDataGrid>();
            _GlobalAllNotesOff = new GlobalAllNotesOff() { Visible = false };
            _calibTon = 60;
            _privateUpdate = new statusUpdate();
            _copySettings = new copyPipeSettings();
            _copySettings.CopiedFromModul = ipAddress;
            _routingsSynced = new boolProperty();
            _modus = new modus();
            _parameterList = new ObservableCollection<paramDataSet>();
            // Needs _parameterList created first. Its updateView(0) points _para at pipe 0.
            SetParamSettings();
            _privateMod = new ruleDataGrid(true, true);
            _nOffS = new boolProperty();
            _ano = new boolProperty();
            _thc = new thc();
            _text = new bankAndPipeStr();
            _extMidi = new boolProperty();
            _followOut = new boolProperty();
            _controlVisible = new boolProperty();
            _imageVisible1 = new boolProperty();
            _imageVisible2 = new boolProperty();
            _tabVisible = new boolProperty();
            _tabVisible.F = true;
            // velo receives the _modus object assigned just above, so both share it.
            _velo = new velo(_modus);
            _currentNo = 0;
            IsForcedReset = false;
            // A starts true, so solo/mute stays unavailable until a routing upload or download.
            _routingsSynced.A = true;
            _copyConfiguration = new ConfigurationPageData();
        }

        /// <summary>
        /// Adds one default paramDataSet per pipe, passing each its index, and then shows pipe 0.
        /// </summary>
        private void SetParamSettings()
        {
            for (int i = 0; i < (int)windladeEnums.EWINDMODUL.E_WNROFPIPES; i++)
            {
                paramDataSet param = new paramDataSet(i);
                _parameterList.Add(param);
            }
            updateView(0);
        }
        /// <summary>
        /// Constructor for connected state - main variable distributor for the 
        /// main program after a module runs a SETALL
        /// </summary>
        /// <param name="velData"></param>
        /// <param name="allNotesOff"></param>
        /// <param name="noteOffStrict"></param>
        /// <param name="extM"></param>
        /// <param name="follow"></param>
        /// <param name="sliderVis"></param>
        /// <param name="imgSlidVis_1"></param>
        /// <param name="imgSlidVis_2"></param>
        /// <param name="THC"></param>
        /// <param name="text"></param>
        /// <param name="paramData"></param>
        /// <param name="ipList"></param>
        /// <param name="mod"></param>
        /// <param name="dyno"></param>
        /// <param name="uniDecoderMode"></param>
        /// <param name="tabVis"></param>
        public ModulViewModel(velo velData, boolProperty allNotesOff, boolProperty noteOffStrict, boolProperty extM,
        boolProperty follow, boolProperty sliderVis,
        boolProperty imgSlidVis_1, boolProperty imgSlidVis_2, thc THC, bankAndPipeStr text,
        ObservableCollection<paramDataSet> paramData, ObservableCollection<string> ipList, modus mod, @dynamic dyno, ruleDataGrid uniDecoderMode, boolProperty tabVis)
        {
            InitCommands();
            // The time entries get different last arguments here than in the address constructor.
            _IRSD = new IRSD[]{
             new IRSD(windladeEnums.EPARAMETER.E_AI,	1023,0,1023), 
             new IRSD(windladeEnums.EPARAMETER.E_TI,    20, 0,240), 
             new IRSD(windladeEnums.EPARAMETER.E_AR,    1023, 0, 1023),
             new IRSD(windladeEnums.EPARAMETER.E_TR,    20, 0, 230), 
             new IRSD(windladeEnums.EPARAMETER.E_AS,	1023, 0, 1023), 
             new IRSD(windladeEnums.EPARAMETER.E_TS,    20, 0, 240), 
             new IRSD(windladeEnums.EPARAMETER.E_AD,	1023, 0, 1023), 
             new IRSD(windladeEnums.EPARAMETER.E_TD,    20, 0,240), 
             new IRSD(windladeEnums.EPARAMETER.E_STAKKATO,	0, 0, 200), 
             new IRSD(windladeEnums.EPARAMETER.E_REPETITION,	0, 0, 200), 
             new IRSD(windladeEnums.EPARAMETER.E_VELOMIN,	0, 0, 127), 
             new IRSD(windladeEnums.EPARAMETER.E_VELOMAX,	127, 0, 127), 
             new IRSD(windladeEnums.EPARAMETER.E_PERKAMPLITUDE,	1023, 0, 1023), 
             new IRSD(windladeEnums.EPARAMETER.E_CALIBRATIO, 0, 0, 1023)};

            _chestName = new classText();
            _projectNo = new classText();
            _routingVersion = new classText();
            _SoloMute = new SoloMute() { Selected = ESOLOMUTE.E_DEACTIVE };
            _RoutingTable = new ObservableCollectionExtended<ruleDataGrid>();
            _GlobalAllNotesOff = new GlobalAllNotesOff() { Visible = false };
            _chestName.Text = "new";
            _projectNo.Text = "1";
            _routingVersion.Text = "1";
            _calibTon = 60;
            _privateUpdate = new statusUpdate();
            _copySettings = new copyPipeSettings();
            _routingsSynced = new boolProperty();
            // This constructor stores the objects passed in instead of creating its own.
            // HasExtendedParameters is never set here, so it stays false and pipe records use the
            // one-char time form.
            _dynamic = dyno;
            _modus = mod;
            _ipAddr = ipList;
            _parameterList = paramData;
            _privateMod = uniDecoderMode;
            _nOffS = noteOffStrict;
            _ano = allNotesOff;
            _thc = THC;
            _text = text;
            _extMidi = extM;
            _followOut = follow;
            _controlVisible = sliderVis;
            _imageVisible1 = imgSlidVis_1;
            _imageVisible2 = imgSlidVis_2;
            _tabVisible = tabVis;
            _velo = velData;
            _currentNo = 0;
            IsForcedReset = false;
        }

        /// <summary>
        /// Calibration tone value, raising a change only when it differs. The tone commands send it
        /// divided by 4, while the staccato, repetition and THC commands use it directly.
        /// </summary>
        public int _calibrationTon
        {
            get
            {
                return _calibTon;
            }
            set
            {
                if (_calibTon != value)
                {
                    _calibTon = value;
                    OnPropertyChanged("_calibrationTon");
                }
            }
        }

        /// <summary>
        /// Entry of _parameterList at _currentNo. The setter replaces that entry and notifies only
        /// when the new value differs from the stored one.
        /// </summary>
        public paramDataSet _para
        {
            get
            {

                return _parameterList.ElementAt<paramDataSet>(_currentNo);
            }
            set
            {
                if (_parameterList.ElementAt<paramDataSet>(_currentNo) != value)
                {
                    _parameterList[_currentNo] = value;
                    OnPropertyChanged("_para");
                }
            }
        }
        // Create the OnPropertyChanged method to raise the event
        private void OnPropertyChanged(string propertyName)
        {
            // The null check skips raising the event when no handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// The raisers below check for handlers the same way and put their message in PropertyName.
        /// </summary>
        private void OnEventConnectLost(string data)
        {
            if (EventConnectionLostEvent != null)
            {
                EventConnectionLostEvent(this, new PropertyChangedEventArgs(data));
            }
        }
        private void OnTryConnect(string data)
        {
            if (CommandTryConnectEvent != null)
            {
                CommandTryConnectEvent(this, new PropertyChangedEventArgs(data));
            }
        }
        private void OnCommandDisconnect(string data) 
        {
            if (CommandDisconnectEvent != null)
            {
                CommandDisconnectEvent(this, new PropertyChangedEventArgs(data));
            }
        }
        private void OnCommandCopyRoutes(string data)
        {
            if(CommandCopyRoutesEvent != null)
            {
                CommandCopyRoutesEvent(this, new PropertyChangedEventArgs(data));
            }
        }
        private void OnCommandConfigCopy(string data)
        {
            if (CommandConfigCopyEvent != null)
            {
                CommandConfigCopyEvent(this, new PropertyChangedEventArgs(data));
            }
        }
        private void OnCommandCopySettings(string data) 
        {
            if (CommandCopySettingsEvent != null)
            {
                CommandCopySettingsEvent(this, new PropertyChangedEventArgs(data));
            }
        }
    }
}
