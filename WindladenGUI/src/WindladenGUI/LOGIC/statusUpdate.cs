/*
 * Collects status flags, progress bar values and a calibration mode in one bindable object. Most
 * setters raise PropertyChanged with the property's name only when the value changes.
 * RedFlagRouting and DownloadFinished raise on every assignment, and modusStatus is an
 * auto-property that raises nothing. The constructor sets some fields directly and others through
 * setters; no handler can be attached during construction, so the resulting state is the same
 * either way.
 */
using System.ComponentModel;
using WindGUIv4.UTILITIES;
namespace WindladenGUI.LOGIC
{
        public class statusUpdate: INotifyPropertyChanged
        {
            /// <summary>
            /// Together with _progressBarMax, which starts at 1, this describes 0 of 1 at start.
            /// Neither setter keeps the value within 0 and the maximum.
            /// </summary>
            private int _progressBarValue;
            private int _progressBarMax;
            private bool _routingStatus;
            private bool _connectionStatus;
            private bool _dynamicStatus;
            private bool _calibrationTonStatus;
            private bool _calibrationChirpStatus;
            private bool _calibChirpAutoStatus;
            private bool _isRoutingDataFalse;
            private bool _routingHasErrors;
            private bool _isSoloMute;
            private bool _downloadFinished;
            private bool _extMidi;
            /// <summary>
            /// Not set in the constructor, so IsMode9Visible starts false.
            /// </summary>
            private bool _windLadeMode9;

            ECALIBTON _calibMode;
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// All starting state is fixed here, and nothing else in this class resets it, so
            /// callers change the flags one at a time.
            /// </summary>
            public statusUpdate()
            {
                _routingHasErrors = false;
                // DownloadFinished starts true, as does dynamicStatus below; every other flag
                // starts false.
                _downloadFinished = true;
                _progressBarValue = 0;
                _progressBarMax = 1;
                _isSoloMute = false;
                _isRoutingDataFalse = false;
                _calibChirpAutoStatus = false;
                // dynamicStatus changes from false to true here and raises an event that has no
                // listeners yet. The setter calls for routingStatus, isConnected, statusExtMidi
                // and calibrationTonStatus keep false and raise nothing.
                dynamicStatus = true;
                routingStatus = false;
                isConnected = false;
                _calibrationChirpStatus = false;
                statusExtMidi = false;
                calibrationTonStatus = false;
                _calibMode = ECALIBTON.E_CALIBTONPAUSE;
            }

            /// <summary>
            /// There is no change check: assigning false when already false still raises
            /// PropertyChanged("RedFlagRouting"). DownloadFinished below behaves the same way.
            /// </summary>
            public bool RedFlagRouting
            {
                get { return _routingHasErrors; }
                set
                {
                    _routingHasErrors = value;
                    OnPropertyChanged("RedFlagRouting");
                }
            }
            public bool DownloadFinished
            {
                get { return _downloadFinished; }
                set
                {
                    _downloadFinished = value;
                    OnPropertyChanged("DownloadFinished");
                }
            }
            /// <summary>
            /// Backed by _isRoutingDataFalse; the property and event name is routingDataStatus,
            /// which is what bindings must use.
            /// </summary>
            public bool routingDataStatus
            {
                get { return _isRoutingDataFalse; }
                set
                {
                    if (_isRoutingDataFalse != value)
                    {
                        _isRoutingDataFalse = value;
                        OnPropertyChanged("routingDataStatus");
                    }
                }
            }
            /// <summary>
            /// Stored as given, with no check against ProgressBarValue. Setting the same maximum
            /// again raises nothing.
            /// </summary>
            public int ProgressBarMaximum { 
                get { return _progressBarMax; }
                set 
                {
                    if (_progressBarMax != value)
                    {
                        _progressBarMax = value;
                        OnPropertyChanged("ProgressBarMaximum");
                    }
                }
            }
            public int ProgressBarValue
            {
                get { return _progressBarValue; }
                set
                {
                    if (_progressBarValue != value)
                    {
                        _progressBarValue = value;
                        OnPropertyChanged("ProgressBarValue");
                    }
                }
            }

            public bool dynamicStatus
            {
                get { return _dynamicStatus; }
                set
                {
                    if (_dynamicStatus != value)
                    {
                        _dynamicStatus = value;
                        OnPropertyChanged("dynamicStatus");
                    }
                }
            }
            public bool isConnected
            {
                get { return _connectionStatus; }
                set
                {
                    if (_connectionStatus != value)
                    {
                        _connectionStatus = value;
                        OnPropertyChanged("isConnected");
                    }
                }
            }
            public bool routingStatus
            {
                get { return _routingStatus; }
                set
                {
                    if (_routingStatus != value)
                    {
                        _routingStatus = value;
                        OnPropertyChanged("routingStatus");
                    }
                }
            }
            public bool isSoloMute
            {
                get { return _isSoloMute; }
                set
                {
                    if (_isSoloMute != value)
                    {
                        _isSoloMute = value;
                        OnPropertyChanged("isSoloMute");
                    }
                }
            }
            public bool calibrationTonStatus
            {
                get { return _calibrationTonStatus; }
                set
                {
                    if (_calibrationTonStatus != value)
                    {
                        _calibrationTonStatus = value;
                        OnPropertyChanged("calibrationTonStatus");
                    }
                }
            }
            public bool calibrationChirpStatus
            {
                get { return _calibrationChirpStatus; }
                set
                {
                    if (_calibrationChirpStatus != value)
                    {
                        _calibrationChirpStatus = value;
                        OnPropertyChanged("calibrationChirpStatus");
                    }
                }                
            }
            /// <summary>
            /// Backed by _calibChirpAutoStatus and starts false. Like the other flags, it raises
            /// only on an actual change.
            /// </summary>
            public bool calibrationChirpAuto
            {
                get { return _calibChirpAutoStatus; }
                set
                {
                    if (_calibChirpAutoStatus != value)
                    {
                        _calibChirpAutoStatus = value;
                        OnPropertyChanged("calibrationChirpAuto");
                    }
                }
            }
            
            public bool IsMode9Visible
            {
                get { return _windLadeMode9; }
                set
                {
                    if (_windLadeMode9 != value)
                    {
                        _windLadeMode9 = value;
                        OnPropertyChanged("IsMode9Visible");
                    }
                }
            }
            
            public bool statusExtMidi
            {
                get { return _extMidi; }
                set
                {
                    if (_extMidi != value)
                    {
                        _extMidi = value;
                        OnPropertyChanged("statusExtMidi");
                    }
                }
            }
            /// <summary>
            /// Raises only when the ECALIBTON value changes; it starts at E_CALIBTONPAUSE.
            /// </summary>
            public ECALIBTON calibMode
            {
                get { return _calibMode; }
                set
                {
                    if (_calibMode != value)
                    {
                        _calibMode = value;
                        OnPropertyChanged("calibMode");
                    }
                }
            }
            /// <summary>
            /// Not set in the constructor, so it starts at default(EMODUS).
            /// </summary>
            public EMODUS modusStatus { get; set; }

            /// <summary>
            /// Every notifying property above calls this with its own name; it does nothing while
            /// no handler is attached.
            /// </summary>
            protected void OnPropertyChanged(string property)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }

        }
}
