/*
 * View-model classes for WPF bindings, which read and write their properties and hear about
 * changes through PropertyChanged. ruleDataGrid keeps one routing row as strings. Its
 * IDataErrorInfo indexer range-checks a field when a binding asks, stores failing fields in a
 * per-row error dictionary and raises status names that are not property names. Apart from that,
 * checkCorrect folds thirteen per-field flags into IsRoutingCorrect. CopyInformation and velo turn
 * a zero-based pipe number into a bank letter and a pipe within the bank, worded by the current UI
 * culture. classText checks one text for spaces and characters above '~', and the two collection
 * types pass item changes on, one as a Reset and one through its own event.
 */
using ClassWindNet;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Data;
using WindGUIv4.UTILITIES;

namespace WindladenGUI
{
    namespace LOGIC
    {
        /// <summary>
        /// Class which notifies the main window about copy string information.
        /// </summary>
        public class CopyInformation : INotifyPropertyChanged
        {
            /// <summary>
            /// current info message.
            /// </summary>
            private string _info;

            /// <summary>
            /// ip of device
            /// </summary>
            private string _ip;

            /// <summary>
            /// Creates a new CopyInformation.
            /// </summary>
            public CopyInformation()
            {
                // Info is set through its setter, which raises PropertyChanged, but no handler can
                // be attached yet inside the constructor, so the event reaches no one.
                Info = "";
                // The loopback address stays in Ip until a caller sets the device address. It is
                // only read when setPipe builds a message.
                Ip = "127.0.0.1";
            }

            /// <summary>
            /// IP of device. Setter and getter.
            /// </summary>
            public string Ip
            {
                get { return _ip; }
                // This setter raises no PropertyChanged, so a view bound to Ip does not see a new
                // address. The new value first shows in the next message setPipe writes into Info.
                set 
                { 
                    _ip = value;
                }
            }

            /// <summary>
            /// current information. Setter and getter.
            /// </summary>
            public string Info
            {
                get { return _info; }
                set
                {
                    // Info raises PropertyChanged on every assignment, even when the text is
                    // unchanged, so copying the same pipe twice still notifies the window both
                    // times.
                    _info = value;
                    OnPropertyChanged("Info");
                }
            }

            /// <summary>
            /// Invokes the changed events with current compatible static string.
            /// </summary>
            /// <param name="no">pipe-number which is copied.</param>
            public void setPipe(int no)
            {
                // Pipes are counted from zero in banks of twelve. The quotient picks the bank and
                // the remainder the pipe within it. For no = 13, oct = 1 and pipe = 1, giving
                // "B2". For no = 0 the text is "A1", and for no = 95 it is "H12".
                int oct = no / 12;
                int pipe = no % 12;
                // Adding 65 to the bank index gives the character code of an uppercase letter
                // counted from 'A', so index 2 gives 'C'. The pipe is shown counted from one.
                string bankAndPipe = ((char)(oct + 65)).ToString() + (pipe + 1).ToString();
                // The culture name is compared as an exact string. Only "de-DE" and "en" reach
                // their own cases, and a name such as "en-US" or "de-AT" falls through to default.
                string culture = Thread.CurrentThread.CurrentUICulture.ToString();
                switch (culture)
                {
                    case "de-DE":
                        // The German message and the English one carry the same bank, pipe and Ip,
                        // with a line break before the address.
                        Info = "Einstellungen " + bankAndPipe + " von IP:\n" + Ip + " kopiert";
                        break;
                    case "en":
                        Info = bankAndPipe + " settings copied from IP:\n" + Ip;
                        break;
                    // Any culture that is not matched gets the German wording, the same text as
                    // the "de-DE" case.
                    default:
                        Info = "Einstellungen " + bankAndPipe + " von IP:\n" + Ip + " kopiert";
                        break;

                }
            }

            /// <summary>
            /// PropertyChanged event handling.
            /// </summary>
            /// <param name="property">name of property which has been changed.</param>
            protected void OnPropertyChanged(string property)
            {
                // Checking for null avoids a NullReferenceException when nothing has subscribed
                // yet.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }
            /// <summary>
            /// PropertyChanged event object.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
        }


        

        /// <summary>
        /// This class represents a single data grid row.
        /// In addition, it implements the data-grid functionality like 
        /// Input-Error-Checking, clone-functionality and GUI-texture handling.
        /// </summary>
        public class ruleDataGrid : INotifyPropertyChanged, IDataErrorInfo, ICloneable
        {
            /// <summary>
            /// On bool events.
            /// </summary>
            /// <param name="bIsReduced1"> Value whether disabled for input 1.</param>
            /// <param name="bIsReduced2"> Value whether disabled for input 2.</param>
            public ruleDataGrid(bool bIsReduced1, bool bIsReduced2)
            {
                // Holds one flag per input field, indices 0 to 12. All flags start true, so a new
                // row fails in this list only after checkCorrect records a false status.
                _isCorrect = new List<bool>();
                for (int i = 0; i < 13; i++)
                {
                    _isCorrect.Add(true);
                }
                // IsRoutingCorrect starts false even though every flag is true. It becomes true
                // only after checkCorrect runs and finds all thirteen flags true.
                IsRoutingCorrect = false;
                dgComment = "---";
                isAddAllowed = true;
                // This constructor fills only start note, receive channel, play mode and the bank
                // range A to H. Both ports, stop channel, stop note, end note, first out and
                // transposition stay null. int.Parse throws on null and the catch returns the
                // message, so the indexer reports each of these fields as an error until it is
                // given a value.
                dgStartNote = "24";
                dgRecvChn = "1";
                dgPlayMode = "0";
                dgStartBank = "A";
                dgEndBank = "H";
            }
            /// <summary>
            /// On bool events.
            /// </summary>
            /// <param name="bService"> row is for service.</param>
            public ruleDataGrid(bool bService)
            {
                // Every row keeps its own list of thirteen flags, built the same way in all three
                // constructors.
                _isCorrect = new List<bool>();
                for (int i = 0; i < 13; i++)
                {
                    _isCorrect.Add(true);
                }
                IsRoutingCorrect = false;
                dgComment = "---";
                isAddAllowed = true;
                // Each numeric field of a service row gets a value inside its checked range, for
                // example stop note 127 within 0 to 127 and end note 120 within 1 to 127. Every
                // indexer check on a fresh service row therefore returns null.
                dgStopPort = "0";
                dgStopChn = "1";
                dgStopNote = "127";
                dgRecvPort = "0";
                dgFirstOut = "1";
                dgTransposition = "0";
                dgPlayMode = "0";
                // The later assignment is the one kept, so a service row carries the comment
                // "service". Seven characters is within the length the indexer accepts.
                dgComment = "service";
                dgRecvChn = "1";
                dgStartNote = "36";
                dgEndNote = "120";
                dgStartBank = "A";
                dgEndBank = "H";
            }

            /// <summary>
            /// Default constructor.
            /// </summary>
            public ruleDataGrid()
            {
                // A default row sets only the comment "---" and the add flag. Every numeric and
                // bank field stays null, so each one fails its indexer check until a value is
                // assigned.
                _isCorrect = new List<bool>();
                for (int i = 0; i < 13; i++)
                {
                    _isCorrect.Add(true);
                }
                IsRoutingCorrect = false;
                dgComment = "---";
                isAddAllowed = true;
            }

            /// <summary>
            /// Returns a copy of this row, made as copy makes it.
            /// </summary>
            public object Clone()
            {
                // Clone returns object as ICloneable requires, so callers cast the result back to
                // ruleDataGrid to use it as a row.
                return this.copy();
            }


            /// <summary>
            /// Raised by OnIsCorrectChanged.
            /// </summary>
            public event PropertyChangedEventHandler RoutingCorrectChanged;

            /// <summary>
            /// Backing store of IsCorrect and IsRoutingCorrect.
            /// </summary>
            private bool _isRoutingCorrect;
            /// <summary>
            /// Not in use any longer
            /// </summary>
            public bool IsCorrect
            {
                // IsCorrect reads and writes the same field as IsRoutingCorrect, so setting one
                // changes what the other returns. Each raises only its own name, and IsCorrect
                // raises only when the value really changes.
                get { return _isRoutingCorrect; }
                set
                {
                    if (_isRoutingCorrect != value)
                    {
                        _isRoutingCorrect = value;
                        OnPropertyChanged("IsCorrect");
                    }
                }
            }

            /// <summary>
            /// list of the corectness of the row input fields. Each input 
            /// has its own bool-representative in this list.
            /// </summary>
            private List<bool> _isCorrect;

            /// <summary>
            /// Checking input integrity by setting corresponding bool value in bool-list.
            /// In addition, the method also raises the grid-row check event.
            /// </summary>
            /// <param name="setNo"> Index of the input field, 0-12.</param>
            /// <param name="status"> true,false.</param>
            public void checkCorrect(int setNo, bool status)
            {
                bool flag = true;
                // An index outside 0 to 12 makes the List indexer throw
                // ArgumentOutOfRangeException before any flag, property or event changes.
                _isCorrect[setNo] = status;
                // The row counts as correct only if all thirteen flags are true. For example,
                // checkCorrect(4, false) makes the AND false. A later checkCorrect(4, true) makes
                // it true again only if no other index still holds false.
                for (int i = 0; i < 13; i++)
                {
                    flag = flag && _isCorrect[i];
                }
                // IsRoutingCorrect's setter has no equality check, so each call raises
                // "IsRoutingCorrect" once, even when the result is unchanged, and then raises
                // "checkCorrect".
                if (flag)
                {
                    IsRoutingCorrect = true;
                }
                else
                {
                    IsRoutingCorrect = false;
                }

                // "checkCorrect" is not the name of any property. It reaches only PropertyChanged
                // listeners that compare the name with this exact string.
                OnPropertyChanged("checkCorrect");
            }

            /// <summary>
            /// Represens an error string for this grid row.
            /// </summary>
            public string Error
            {
                // Error always returns null, so the row as a whole reports no error text. Every
                // message comes from the indexer for a single field.
                get { return null; }
            }

            /// <summary>
            /// Representing PropertyChanged events.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Inherited, see interface@IDataErrorInfo
            /// </summary>
            /// <param name="propertyName">name of the data-grid parameter, see dataGridView@Reload().</param>
            /// <returns></returns>
            public string this[string propertyName]
            {
                get
                {
                    // Callers of IDataErrorInfo, such as WPF bindings, call this getter with a
                    // property name. Each case checks that field's stored text and returns the
                    // message on failure or null on success. As a side effect it updates _errors
                    // and raises status events, so HasErrors reflects the last check of each
                    // field, not necessarily its current value.
                    int number = 0;
                    string message = "";
                    // The case labels match the public dg property names. A name spelled any other
                    // way reaches default and is treated as valid.
                    switch (propertyName)
                    {
                        case "dgStopPort":
                            // This case sets the pattern every other case repeats: parse the
                            // stored text and check the range. On failure the message goes into
                            // _errors once and is returned. ContainsKey guards Add, which would
                            // throw on a duplicate key when a field fails twice in a row.
                            message = "Der Stop-Port muss zwischen 0-63 liegen!";
                            try
                            {
                                // int.Parse throws ArgumentNullException on null, FormatException
                                // on text that is not an integer and OverflowException beyond the
                                // Int32 range. The bare catch returns the same message for all
                                // three as for an out-of-range number. So "64" fails the range
                                // test, "abc" fails the parse, and both report the 0-63 message.
                                number = int.Parse(_stopPort);
                                if (number < 0 || number > 63)
                                {
                                    if (!_errors.ContainsKey("dgStopPort")) _errors.Add("dgStopPort", message);
                                    return message;
                                }
                                else
                                {
                                    // When a valid field had a stored error, the error is removed
                                    // and "Error removed" is raised. When it had none and the
                                    // whole row holds no errors, "Grid Row Correct" is raised, and
                                    // this happens again every time a valid field is checked.
                                    // Neither name is a property; they reach listeners that
                                    // compare the string.
                                    if (_errors.ContainsKey("dgStopPort"))
                                    {
                                        _errors.Remove("dgStopPort");
                                        OnPropertyChanged("Error removed");
                                    }
                                    else
                                    {
                                        if (!HasErrors)
                                            OnPropertyChanged("Grid Row Correct");
                                    }
                                    // Returning null tells the caller that this field currently
                                    // holds a valid value.
                                    return null;
                                }

                            }
                            catch
                            {
                                // The parse failures from null, non-numeric or overflowing text
                                // land here and are stored and reported exactly like an
                                // out-of-range number.
                                if (!_errors.ContainsKey("dgStopPort")) _errors.Add("dgStopPort", message);
                                return message;
                            }
                        case "dgStopChn":
                            // The stop channel accepts 1 to 16, so both "0" and "17" return the
                            // message and are stored in _errors.
                            message = "Der Stop-Kanal muss zwischen 1-16 liegen!";
                            try
                            {
                                number = int.Parse(_stopChn);
                                if (number < 1 || number > 16)
                                {
                                    if (!_errors.ContainsKey("dgStopChn")) _errors.Add("dgStopChn", message);
                                    return message;
                                }
                                else
                                {
                                    if (_errors.ContainsKey("dgStopChn"))
                                    {
                                        _errors.Remove("dgStopChn");
                                        OnPropertyChanged("Error removed");
                                    }
                                    else
                                    {
                                        if (!HasErrors)
                                            OnPropertyChanged("Grid Row Correct");
                                    }
                                    return null;
                                }

                            }
                            catch
                            {
                                if (!_errors.ContainsKey("dgStopChn")) _errors.Add("dgStopChn", message);
                                return message;
                            }
                        case "dgStopNote":
                            // The stop note accepts 0 to 127, so "0" is valid here, while the
                            // start and end notes need at least 1.
                            message = "Die Stop-Note muss zwischen 0-127 liegen!";
                            try
                            {
                                number = int.Parse(_stopNote);
                                if (number < 0 || number > 127)
                                {
                                    if (!_errors.ContainsKey("dgStopNote")) _errors.Add("dgStopNote", message);
                                    return message;
                                }
                                else
                                {
                                    if (_errors.ContainsKey("dgStopNote"))
                                    {
                                        _errors.Remove("dgStopNote");
                                        OnPropertyChanged("Error removed");
                                    }
                                    else
                                    {
                                        if (!HasErrors)
                                            OnPropertyChanged("Grid Row Correct");
                                    }
                                    return null;
                                }

                            }
                            catch
                            {
                                if (!_errors.ContainsKey("dgStopNote")) _errors.Add("dgStopNote", message);
                                return message;
                            }
                        case "dgRecvPort":
                            // The receive port uses the same 0 to 63 range as the stop port, with
                            // its own key in _errors.
                            message = "Der Receive-Port muss zwischen 0-63 liegen!";
                            try
                            {
                                number = int.Parse(_recvPort);
                                if (number < 0 || number > 63)
                                {
                                    if (!_errors.ContainsKey("dgRecvPort")) _errors.Add("dgRecvPort", message);
                                    return message;
                                }
                                else
                                {
                                    if (_errors.ContainsKey("dgRecvPort"))
                                    {
                                        _errors.Remove("dgRecvPort");
                                        OnPropertyChanged("Error removed");
                                    }
                                    else
                                    {
                                        if (!HasErrors)
                                            OnPropertyChanged("Grid Row Correct");
                                    }
                                    return null;
                                }
                            }
                            catch
                            {
                                if (!_errors.ContainsKey("dgRecvPort")) _errors.Add("dgRecvPort", message);
                                return message;
                            }
                        case "dgRecvChn":
                            // The receive channel accepts 1 to 16, the same range as the stop
                            // channel.
                            message = "Der Receive-Kanal muss zwischen 1-16 liegen!";
                            try
                            {
                                number = int.Parse(_recvChn);
                                if (number < 1 || number > 16)
                                {
                                    if (!_errors.ContainsKey("dgRecvChn")) _errors.Add("dgRecvChn", message);
                                    return message;
                                }
                                else
                                {
                                    if (_errors.ContainsKey("dgRecvChn"))
                                    {
                                        _errors.Remove("dgRecvChn");
                                        OnPropertyChanged("Error removed");
                                    }
                                    else
                                    {
                                        if (!HasErrors)
                                            OnPropertyChanged("Grid Row Correct");
                                    }
                                    return null;
                                }

                            }
                            catch
                            {
                                if (!_errors.ContainsKey("dgRecvChn")) _errors.Add("dgRecvChn", message);
                                return message;
                            }
                        case "dgStartNote":
                            // The start note accepts 1 to 127. It is checked on its own, like
                            // every other field in this indexer.
                            message = "Die Start-Note muss zwischen 1-127 liegen!";
                            try
                            {
                                number = int.Parse(_startNote);
                                if (number < 1 || number > 127)
                                {
                                    if (!_errors.ContainsKey("dgStartNote")) _errors.Add("dgStartNote", message);
                                    return message;
                                }
                                else
                                {
                                    if (_errors.ContainsKey("dgStartNote"))
                                    {
                                        _errors.Remove("dgStartNote");
                                        OnPropertyChanged("Error removed");
                                    }
                                    else {
                                        if(!HasErrors)
                                        OnPropertyChanged("Grid Row Correct");
                                    }
                                    return null;
                                }

                            }
                            catch
                            {
                                if (!_errors.ContainsKey("dgStartNote")) _errors.Add("dgStartNote", message);
                                return message;
                            }
                        case "dgEndNote":
                            // The end note accepts 1 to 127, the same range as the start note.
                            message = "Die End-Note muss zwischen 1-127 liegen!";
                            try
                            {
                                number = int.Parse(_endNote);
                                if (number < 1 || number > 127)
                                {
                                    if (!_errors.ContainsKey("dgEndNote")) _errors.Add("dgEndNote", message);
                                    return message;
                                }
                                else
                                {
                                    if (_errors.ContainsKey("dgEndNote"))
                                    {
                                        _errors.Remove("dgEndNote");
                                        OnPropertyChanged("Error removed");
                                    }
                                    else
                                    {
                                        if (!HasErrors)
                                            OnPropertyChanged("Grid Row Correct");
                                    }
                                    return null;
                                }

                            }
                            catch
                            {
                                if (!_errors.ContainsKey("dgEndNote")) _errors.Add("dgEndNote", message);
                                return message;
                            }
                        case "dgStartBank":
                            message = "Die Startbank muss zwischen A-H liegen!";
                            try
                            {
                                
                                // Only the first character is read, through the public getter. Its
                                // character code minus 65 is the bank index, so 'A' gives 0 and
                                // 'H' gives 7, while 'I' gives 8 and fails. Text such as "B7"
                                // passes as bank B. Null throws NullReferenceException and an
                                // empty string throws IndexOutOfRangeException; both are caught
                                // and reported with the message.
                                number = dgStartBank[0];
                                number = number - 65;
                                if (number < 0 || number > 7)
                                {
                                    if (!_errors.ContainsKey("dgStartBank")) _errors.Add("dgStartBank", message);
                                    return message;
                                }
                                else
                                {
                                    if (_errors.ContainsKey("dgStartBank"))
                                    {
                                        _errors.Remove("dgStartBank");
                                        OnPropertyChanged("Error removed");
                                    }
                                    else
                                    {
                                        if (!HasErrors)
                                            OnPropertyChanged("Grid Row Correct");
                                    }
                                    return null;
                                }

                            }
                            catch
                            {
                                if (!_errors.ContainsKey("dgStartBank")) _errors.Add("dgStartBank", message);
                                return message;
                            }
                        case "dgEndBank":
                            // The end bank gets the same first-character test as the start bank,
                            // with its own key in _errors. The setter has already turned lowercase
                            // letters into uppercase.
                            message = "Die Startbank muss zwischen A-H liegen!";
                            try
                            {

                                // For "h" the setter stored "H", whose code 72 minus 65 gives 7,
                                // the last bank accepted.
                                number = dgEndBank[0];
                                number = number - 65;
                                if (number < 0 || number > 7)
                                {
                                    if (!_errors.ContainsKey("dgEndBank")) _errors.Add("dgEndBank", message);
                                    return message;
                                }
                                else
                                {
                                    if (_errors.ContainsKey("dgEndBank"))
                                    {
                                        _errors.Remove("dgEndBank");
                                        OnPropertyChanged("Error removed");
                                    }
                                    else
                                    {
                                        if (!HasErrors)
                                            OnPropertyChanged("Grid Row Correct");
                                    }
                                    return null;
                                }

                            }
                            catch
                            {
                                if (!_errors.ContainsKey("dgEndBank")) _errors.Add("dgEndBank", message);
                                return message;
                            }
                        case "dgFirstOut":
                            // First out accepts 1 to 12 after parsing, so "0" and "13" fail.
                            message = "Die 1. Note muss zwischen 1-12 liegen!";
                            try
                            {
                                number = int.Parse(_firstOut);
                                if (number < 1 || number > 12)
                                {
                                    if (!_errors.ContainsKey("dgFirstOut")) _errors.Add("dgFirstOut", message);
                                    return message;
                                }
                                else
                                {
                                    if (_errors.ContainsKey("dgFirstOut"))
                                    {
                                        _errors.Remove("dgFirstOut");
                                        OnPropertyChanged("Error removed");
                                    }
                                    else
                                    {
                                        if (!HasErrors)
                                            OnPropertyChanged("Grid Row Correct");
                                    }
                                    return null;
                                }

                            }
                            catch
                            {
                                if (!_errors.ContainsKey("dgFirstOut")) _errors.Add("dgFirstOut", message);
                                return message;
                            }
                        case "dgTransposition":
                            // Transposition accepts -96 to +96 inclusive. int.Parse accepts a
                            // leading sign, so "-12" and "+12" both parse and pass.
                            message = "Die Transposition muss zwischen -96 und +96 liegen";
                            try
                            {
                                number = int.Parse(_transposition);
                                if (number < -96 || number > 96)
                                {
                                    if (!_errors.ContainsKey("dgTransposition")) _errors.Add("dgTransposition", message);
                                    return message;
                                }
                                else
                                {
                                    if (_errors.ContainsKey("dgTransposition"))
                                    {
                                        _errors.Remove("dgTransposition");
                                        OnPropertyChanged("Error removed");
                                    }
                                    else
                                    {
                                        if (!HasErrors)
                                            OnPropertyChanged("Grid Row Correct");
                                    }
                                    return null;
                                }

                            }
                            catch
                            {
                                if (!_errors.ContainsKey("dgTransposition")) _errors.Add("dgTransposition", message);
                                return message;
                            }
                        case "dgPlayMode":
                            // Play mode passes only when the text parses to 0, 1 or 2.
                            message = "Der Spielmodus muss 0 = normal, 1=odd, 2=even sein!";
                            try
                            {
                                number = int.Parse(_playMode);
                                if (number < 0 || number > 2)
                                {
                                    if (!_errors.ContainsKey("dgPlayMode")) _errors.Add("dgPlayMode", message);
                                    return message;
                                }
                                else
                                {
                                    if (_errors.ContainsKey("dgPlayMode"))
                                    {
                                        _errors.Remove("dgPlayMode");
                                        OnPropertyChanged("Error removed");
                                    }
                                    else
                                    {
                                        if (!HasErrors)
                                            OnPropertyChanged("Grid Row Correct");
                                    }
                                    return null;
                                }

                            }
                            catch
                            {
                                if (!_errors.ContainsKey("dgPlayMode")) _errors.Add("dgPlayMode", message);
                                return message;
                            }
                        case "dgComment":
                            // The comment is checked by length, not parsed. Up to 18 characters
                            // pass and 19 or more fail. A null comment throws on Length, which is
                            // caught, so it fails as well.
                            message = "Das Kommentar darf nicht länger als 20 Zeichen lang sein!";
                            try
                            {
                                number = _comment.Length;
                                if (number < 0 || number > 18)
                                {
                                    if (!_errors.ContainsKey("dgComment")) _errors.Add("dgComment", message);
                                    return message;
                                }
                                else
                                {
                                    if (_errors.ContainsKey("dgComment"))
                                    {
                                        _errors.Remove("dgComment");
                                        OnPropertyChanged("Error removed");
                                    }
                                    else
                                    {
                                        if (!HasErrors)
                                            OnPropertyChanged("Grid Row Correct");
                                    }
                                    return null;
                                }

                            }
                            catch
                            {
                                if (!_errors.ContainsKey("dgComment")) _errors.Add("dgComment", message);
                                return message;
                            }
                        // Any other name, including dgRoutingNumber, dgChecked and dgIsAddAllowed,
                        // returns null and leaves _errors and the events untouched.
                        default:
                            return null;
                    }
                }
            }

            /// <summary>
            /// Access to the error dictionary. Updated with each newly 
            /// appeared input error.
            /// </summary>
            public bool HasErrors
            {
                // True while any field's message is stored. The dictionary changes only when the
                // indexer runs, so a field that has never been checked does not count here.
                get { return _errors.Count > 0; }
            }
            /// <summary>
            /// The error dictionary provides the corresponding error text for 
            /// each input field of the data-grid.
            /// key: data-grid property-name.<br>
            /// value: input-error information
            /// </summary>
            private Dictionary<string, string> _errors = new Dictionary<string, string>();



            /// <summary>
            /// routing row internal property backing store. 
            /// </summary>
            private string _routingNumber;
            /// <summary>
            /// stopPort property backing store.
            /// </summary>
            private string _stopPort;
            /// <summary>
            /// stopChn property backing store.
            /// </summary>
            private string _stopChn;
            /// <summary>
            /// stopNote property backing store.
            /// </summary>
            private string _stopNote;
            /// <summary>
            /// recvPort property backing store.
            /// </summary>
            private string _recvPort;
            /// <summary>
            /// recvChn property backing store.
            /// </summary>
            private string _recvChn;
            /// <summary>
            /// startNote property backing store.
            /// </summary>
            private string _startNote;
            /// <summary>
            /// endNote property backing store.
            /// </summary>
            private string _endNote;
            /// <summary>
            /// startBank property backing store.
            /// </summary>
            private string _startBank;
            /// <summary>
            /// endBank property backing store.
            /// </summary>
            private string _endBank;
            /// <summary>
            /// firstOutNote property backing store.
            /// </summary>
            private string _firstOut;
            /// <summary>
            /// transposition property backing store.
            /// </summary>
            private string _transposition;
            /// <summary>
            /// playMode property backing store.
            /// </summary>
            private string _playMode;
            /// <summary>
            /// comment property backing store.
            /// </summary>
            private string _comment;
            /// <summary>
            /// dgIsAddAllowed property backing store.
            /// </summary>
            private bool isAddAllowed;
            /// <summary>
            /// Not in use any longer.
            /// </summary>
            private string _mode9SCN1;
            /// <summary>
            /// Not in use any longer.
            /// </summary>
            private string _mode9SCN2;
            /// <summary>
            /// Not in use any longer.
            /// </summary>
            private string _mode9SN1;
            /// <summary>
            /// Not in use any longer.
            /// </summary>
            private string _mode9SN2;

            /// <summary>
            /// Whether all input fields of the row are correct.
            /// </summary>
            public bool IsRoutingCorrect
            {
                get
                {
                    return _isRoutingCorrect;
                }

                set
                {
                    // There is no equality check, so every assignment raises "IsRoutingCorrect",
                    // including those from checkCorrect and the constructors that leave the value
                    // unchanged.
                    _isRoutingCorrect = value;
                    OnPropertyChanged("IsRoutingCorrect");
                }

                
            }
            /// <summary>
            /// Not in use any longer.
            /// </summary>
            public bool dgIsAddAllowed
            {
                get
                {
                    return isAddAllowed;
                }

                set
                {
                    // The add flag is not validated and raises its event on every assignment.
                    isAddAllowed = value;
                    OnPropertyChanged("dgIsAddAllowed");
                }
            }
            /// <summary>
            /// Returns and sets the internal row.
            /// </summary>
            public string dgRoutingNumber
            {
                get
                {
                    return _routingNumber;
                }

                set
                {
                    // The routing number is neither checked by the indexer nor compared before
                    // storing, so it raises on every assignment.
                    _routingNumber = value;
                    OnPropertyChanged("dgRoutingNumber");
                }
            }
            /// <summary>
            /// Returns and sets the stop-port. <br>
            /// Valid 0-63.
            /// </summary>
            public string dgStopPort
            {
                get
                {
                    return _stopPort;
                }

                set
                {
                    // This and the following text setters raise only on a real change, so a
                    // binding that writes back the same text causes no event. Values are stored
                    // exactly as typed and range-checked only when the indexer is asked.
                    if (_stopPort != value)
                    {
                        _stopPort = value;
                        OnPropertyChanged("dgStopPort");
                    }
                }
            }
            /// <summary>
            /// Returns and sets the stop-channel. <br>
            /// Valid 1-16.
            /// </summary>
            public string dgStopChn
            {
                get
                {
                    return _stopChn;
                }

                set
                {
                    if (_stopChn != value)
                    {
                        _stopChn = value;
                        OnPropertyChanged("dgStopChn");
                    }
                }
            }
            /// <summary>
            /// Returns and sets the stop-note. <br>
            /// Valid 0-127.
            /// </summary>
            public string dgStopNote
            {
                get
                {
                    return _stopNote;
                }

                set
                {
                    if (_stopNote != value)
                    {
                        _stopNote = value;
                        OnPropertyChanged("dgStopNote");
                    }
                }
            }
            /// <summary>
            /// Returns and sets the receive-port. <br>
            /// Valid 0-63.
            /// </summary>
            public string dgRecvPort
            {
                get
                {
                    return _recvPort;
                }

                set
                {
                    if (_recvPort != value)
                    {
                        _recvPort = value;
                        OnPropertyChanged("dgRecvPort");
                    }
                }
            }
            /// <summary>
            /// Returns and sets the receive-channel. <br>
            /// Valid 1-16.
            /// </summary>
            public string dgRecvChn
            {
                get
                {
                    return _recvChn;
                }

                set
                {
                    if (_recvChn != value)
                    {
                        _recvChn = value;
                        OnPropertyChanged("dgRecvChn");
                    }
                }
            }
            /// <summary>
            /// Returns and sets the start-note. <br>
            /// Valid 1-127.
            /// </summary>
            public string dgStartNote
            {
                get
                {
                    return _startNote;
                }

                set
                {
                    if (_startNote != value)
                    {
                        _startNote = value;
                        OnPropertyChanged("dgStartNote");
                    }
                }
            }
            /// <summary>
            /// Returns and sets the end-note. <br>
            /// Valid 1-127.
            /// </summary>
            public string dgEndNote
            {
                get
                {
                    return _endNote;
                }

                set
                {
                    if (_endNote != value)
                    {
                        _endNote = value;
                        OnPropertyChanged("dgEndNote");
                    }
                }
            }
            /// <summary>
            /// Returns and sets the start-bank. <br>
            /// A-H.
            /// </summary>
            public string dgStartBank
            {
                get
                {
                    return _startBank;
                }

                set
                {
                    try
                    {
                        // Banks are stored in uppercase, so "c" becomes "C" and then passes the
                        // 'A' to 'H' test in the indexer. The comparison also uses the uppercased
                        // text, so writing "c" over a stored "C" raises nothing.
                        if (_startBank != value.ToUpper())
                        {
                            _startBank = value.ToUpper();
                            OnPropertyChanged("dgStartBank");
                        }
                    }
                    catch
                    {
                        // A null value makes ToUpper throw NullReferenceException. The catch then
                        // stores null as it is and raises only if the current bank was not already
                        // null.
                        if (dgStartBank != value)
                        {
                            _startBank = value;
                            OnPropertyChanged("dgStartBank");
                        }
                    }
                }
            }
            /// <summary>
            /// Returns and sets the end-bank. <br>
            /// A-H.
            /// </summary>
            public string dgEndBank
            {
                get
                {
                    return _endBank;
                }

                set
                {
                    try
                    {
                        // The end bank is uppercased and compared the same way as the start bank.
                        // A null value is stored unchanged by the catch below.
                        if (_endBank != value.ToUpper())
                        {
                            _endBank = value.ToUpper();
                            OnPropertyChanged("dgEndBank");
                        }
                    }
                    catch
                    {
                        if (_endBank != value)
                        {
                            _endBank = value;
                            OnPropertyChanged("dgEndBank");
                        }
                    }
                }
            }
            /// <summary>
            /// Returns and sets the first out. <br>
            /// Valid 1-12.
            /// </summary>
            public string dgFirstOut
            {
                get
                {
                    return _firstOut;
                }

                set
                {
                    // First out is kept as typed text; only the indexer parses it and applies the
                    // 1 to 12 range.
                    if (_firstOut != value)
                    {
                        _firstOut = value;
                        OnPropertyChanged("dgFirstOut");
                    }
                }
            }
            /// <summary>
            /// Returns and sets the transposition. <br>
            /// Valid -96.+96.
            /// </summary>
            public string dgTransposition
            {
                get
                {
                    return _transposition;
                }

                set
                {
                    // Transposition is kept as text such as "-12", and its sign matters only when
                    // the indexer parses it.
                    if (_transposition != value)
                    {
                        _transposition = value;
                        OnPropertyChanged("dgTransposition");
                    }
                }
            }
            /// <summary>
            /// Returns and sets the play-mode. <br>
            /// normal, odd, even.
            /// </summary>
            public string dgPlayMode
            {
                get
                {
                    return _playMode;
                }

                set
                {
                    // Play mode is kept as text, and the indexer accepts it only when it parses to
                    // 0, 1 or 2.
                    if (_playMode != value)
                    {
                        _playMode = value;
                        OnPropertyChanged("dgPlayMode");
                    }
                }
            }
            
            /// <summary>
            /// Returns and sets the comment of a pipe.
            /// </summary>
            public string dgComment
            {
                get
                {
                    return _comment;
                }

                set
                {
                    // The length limit is not enforced here. A long comment is stored and raised
                    // like any other, and only the indexer reports it.
                    if (_comment != value)
                    {
                        _comment = value;
                        OnPropertyChanged("dgComment");
                    }
                }
            }
            /// <summary>
            /// Returns and sets the check-box status of a data-grid row.
            /// </summary>
            public bool dgChecked
            {
                // As an auto-property, dgChecked raises no PropertyChanged, so a change made from
                // code does not reach bound views.
                get;
                set;

            }
            /// <summary>
            /// Returns a fresh copy of a data-grid row.
            /// </summary>
            /// <returns></returns>
            public ruleDataGrid copy()
            {
                // MemberwiseClone copies every field; the copy then gets its own _isCorrect list
                // and _errors dictionary and no subscribers, so checking or editing one row does
                // not change what the other reports or raises.
                ruleDataGrid retVal = (ruleDataGrid)this.MemberwiseClone();
                retVal._isCorrect = new List<bool>(_isCorrect);
                retVal._errors = new Dictionary<string, string>(_errors);
                // Only PropertyChanged is cleared. RoutingCorrectChanged still holds the delegate
                // copied by MemberwiseClone, so subscribers of the original also receive the
                // copy's OnIsCorrectChanged events.
                retVal.PropertyChanged = null;
                // MemberwiseClone has already copied these fields, so each assignment stores an
                // equal value. The setters see no change and raise nothing, and there is no
                // listener anyway. Strings cannot be changed in place, so sharing them does not
                // link the two rows.
                retVal.dgChecked = dgChecked;
                retVal.dgComment = dgComment;
                retVal.dgEndBank = dgEndBank;
                retVal.dgEndNote = dgEndNote;
                retVal.dgFirstOut = dgFirstOut;
                retVal.dgPlayMode = dgPlayMode;
                retVal.dgRecvChn = dgRecvChn;
                retVal.dgRecvPort = dgRecvPort;
                retVal.dgStartBank = dgStartBank;
                retVal.dgStartNote = dgStartNote;
                retVal.dgStopChn = dgStopChn;
                retVal.dgStopNote = dgStopNote;
                retVal.dgStopPort = dgStopPort;
                retVal.dgTransposition = dgTransposition;
                return retVal;

            }


            /// <summary>
            /// PropertyChanged event handling.
            /// </summary>
            /// <param name="property">name of property which has been changed.</param>
            protected void OnPropertyChanged(string property)
            {
                // The null check skips raising when no handler is attached, which is always the
                // case for a fresh copy.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }

            /// <summary>
            /// RoutingCorrectChanged event handling. Not in use any longer.
            /// </summary>
            /// <param name="property">name of property which has been changed.</param>
            protected void OnIsCorrectChanged(string property)
            {
                // Raises RoutingCorrectChanged, an event separate from PropertyChanged, so
                // listeners of one never receive the other's notifications.
                if (RoutingCorrectChanged != null)
                {
                    RoutingCorrectChanged(this, new PropertyChangedEventArgs(property));
                }
            }

            
        }

        /// <summary>
        /// Text value with input checking for special characters.
        /// </summary>
        public class classText : INotifyPropertyChanged, IDataErrorInfo
        {
            /// <summary>
            /// IsCorrect property backing store.
            /// </summary>
            private bool _isCorrect;

            /// <summary>
            /// Whether the text contains only valid characters.
            /// </summary>
            public bool IsCorrect
            {
                // IsCorrect is written by the indexer each time "Text" is checked. It raises only
                // when the value actually changes.
                get { return _isCorrect; }
                set
                {
                    if (_isCorrect != value)
                    {
                        _isCorrect = value;
                        OnPropertyChanged("IsCorrect");
                    }
                }
            }
            /// <summary>
            /// text property backing store.
            /// </summary>
            private string _text;

            /// <summary>
            /// Default constructor.
            /// IsCorrect: false.
            /// </summary>
            public classText()
            {
                // A new text starts as incorrect, whatever it holds, until a caller asks the
                // indexer about "Text".
                _isCorrect = false;
            }
            /// <summary>
            /// Custom constructor.
            /// IsCorrect: false.
            /// </summary>
            public classText(string text)
            {
                _isCorrect = false;
                // Text goes through the setter, so spaces become underscores. A null argument
                // makes Replace throw NullReferenceException out of the constructor.
                Text = text;
            }
            /// <summary>
            /// Checking whether a string contains only correct 
            /// and displayable characters.
            /// </summary>
            /// <param name="str">string to be checked.</param>
            /// <returns> true if yes, false otherwise.</returns>
            private bool isCharCorrect(string str)
            {
                // Each character is compared by its code. Anything above '~' (126) fails, which
                // includes every non-ASCII letter such as 'ä' (228), and so does a space.
                // Characters below the space, such as a tab, pass. An empty string returns true,
                // and null throws NullReferenceException on Length.
                for(int i = 0; i < str.Length; i++)
                {
                    if(str.ElementAt(i) > '~' || str.ElementAt(i)== ' ')
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// not in use any longer.
            /// </summary>
            public string Error
            {
                // Error always returns null, so only the message for "Text" from the indexer
                // reaches the user.
                get { return null; }
            }

            /// <summary>
            /// Each Input correct: IsCorrent = true, false otherwise.
            /// </summary>
            /// <param name="propertyName">"text" .</param>
            /// <returns></returns>
            public string this[string propertyName]
            {
                get
                {
                    // Only the exact name "Text" is checked. Every query sets IsCorrect, so asking
                    // the indexer both reports the result and updates that flag.
                    if (propertyName == "Text")
                    {
                        try
                        {
                            // "Laden_1" passes and sets IsCorrect true below. "Läden" fails on 'ä'
                            // and returns the short message.
                            if (!isCharCorrect(_text))
                            {
                                IsCorrect = false;
                                return "Keine Sonderzeichen";
                            }
                        }
                        catch
                        {
                            // Reached when the stored text is null, which makes isCharCorrect
                            // throw. It returns a longer message than a bad character does.
                            IsCorrect = false;
                            return "Keine Sonderzeichen im Ladennamen benutzen.";
                        }
                        IsCorrect = true;
                        return null;
                    }
                    // Any other property name marks the text incorrect and returns "error 1", so a
                    // binding that asks with another name always sees an error.
                    IsCorrect = false;
                    return "error 1";
                }
            }

            /// <summary>
            /// property setter and getter of backing store text.
            /// </summary>
            public string Text
            {
                get
                {
                    return _text;
                }
                set
                {
                    // Spaces are replaced with underscores before storing, so a typed "Laden 1" is
                    // stored as "Laden_1" and passes the space test. A null value makes Replace
                    // throw before anything is stored. The setter raises on every assignment.
                    _text = value.Replace(' ','_');
                    OnPropertyChanged("Text");
                }
            }

            /// <summary>
            /// PropertyChanged event.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Not in use any longer.
            /// </summary>
            public event PropertyChangedEventHandler RoutingCorrectChanged;

            /// <summary>
            /// PropertyChanged event handling.
            /// </summary>
            /// <param name="property">name of property which has been changed.</param>
            protected void OnPropertyChanged(string property)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }

            /// <summary>
            /// RoutingCorrectChanged event handling. Not in use any longer.
            /// </summary>
            /// <param name="property">name of property which has been changed.</param>
            protected void OnIsCorrectChanged(string property)
            {
                if (RoutingCorrectChanged != null)
                {
                    RoutingCorrectChanged(this, new PropertyChangedEventArgs(property));
                }
            }
        }

        /// <summary>
        /// Not in use any longer
        /// </summary>
        public class myConverter : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Returns the boxed integer 10 whatever the values, target type, parameter or
                // culture.
                return 10;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                // ConvertBack always throws NotImplementedException, so a binding that uses this
                // converter can pass values only toward its target.
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Observable collection which raises a reset when a contained item changes.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public class ObservableCollectionWithItemNotify<T> : ObservableCollection<T> where T : INotifyPropertyChanged
        {
            public ObservableCollectionWithItemNotify()
                : base()
            {
                // Handling its own CollectionChanged lets the collection attach and detach item
                // handlers whenever items are added, removed, replaced or moved.
                this.CollectionChanged += items_CollectionChanged;
            }

            public ObservableCollectionWithItemNotify(IEnumerable<T> collection)
                : base(collection)
            {
                // The base constructor copies the items without raising CollectionChanged, so the
                // starting items are subscribed here directly. The loop enumerates the argument a
                // second time.
                this.CollectionChanged += items_CollectionChanged;
                foreach (T item in collection)
                {
                    item.PropertyChanged += item_PropertyChanged;
                }
            }

            private void items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                if (e != null)
                {
                    // Removed or replaced items are detached and added ones attached. A Replace
                    // carries both lists, so the old item is let go and the new one hooked. A Move
                    // lists the same item in both, so it is detached and then attached again and
                    // keeps one handler.
                    if (e.OldItems != null)
                        foreach (T n in e.OldItems)
                        {
                            n.PropertyChanged -= item_PropertyChanged;
                        }
                    if (e.NewItems != null)
                        foreach (T n in e.NewItems)
                        {
                            n.PropertyChanged += item_PropertyChanged;
                        }
                }
            }

            private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // invoke a collection change.
                System.Collections.Specialized.NotifyCollectionChangedEventArgs reset = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset);
                // Any property change of any item raises a Reset, so bound views rebuild from the
                // whole collection. The Reset also reaches items_CollectionChanged with both item
                // lists null, so subscriptions stay as they are. With ruleDataGrid items, even the
                // status names from its indexer, such as "Grid Row Correct", cause a Reset.
                this.OnCollectionChanged(reset);
            }
        }

        /// <summary>
        /// Observable collection which passes on the property changes of its items through
        /// ItemPropertyChanged, without raising a collection change for them.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public class ObservableCollectionExtended<T> : ObservableCollection<T> where T : INotifyPropertyChanged
        {
            /// <summary>
            /// Raised with the changed item as sender and the item's own arguments.
            /// </summary>
            public event PropertyChangedEventHandler ItemPropertyChanged;

            protected override void InsertItem(int index, T item)
            {
                base.InsertItem(index, item);
                // Add and Insert both go through InsertItem. The handler is attached once the base
                // has stored the item and raised its Add notification.
                item.PropertyChanged += item_PropertyChanged;
            }

            protected override void SetItem(int index, T item)
            {
                // The outgoing item is detached before it is replaced, so it no longer reports
                // through this collection. Setting the same item again at its index detaches and
                // then reattaches it, leaving one handler.
                this[index].PropertyChanged -= item_PropertyChanged;
                base.SetItem(index, item);
                item.PropertyChanged += item_PropertyChanged;
            }

            protected override void RemoveItem(int index)
            {
                // The item is read before the base removes it, because afterwards the index refers
                // to the item that followed it.
                this[index].PropertyChanged -= item_PropertyChanged;
                base.RemoveItem(index);
            }

            protected override void ClearItems()
            {
                // Clear reports no old items, so every item is let go here.
                foreach (T item in this)
                {
                    item.PropertyChanged -= item_PropertyChanged;
                }
                // The base clears the items only after every handler has been detached.
                base.ClearItems();
            }

            private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (ItemPropertyChanged != null)
                {
                    // The item itself is passed as sender with its own arguments, and no
                    // CollectionChanged is raised, so views bound only to the collection are not
                    // refreshed. An item held twice has two handlers and reports each change
                    // twice.
                    ItemPropertyChanged(sender, e);
                }
            }
        }


        /// <summary>
        /// class to notify gui about the value and string when pipe 
        /// has been played.
        /// </summary>
        public class velo : INotifyPropertyChanged
        {
            /// <summary>
            /// default constructor.
            /// </summary>
            public velo()
            {
                // A velo built this way has no modes. Setting playedPipe to a new number then
                // throws NullReferenceException in intToStr, and so does getModusActivePipe.
                _velocity = 0;
                _pipeNo = 0;
                // Before any pipe is played the short text shows bank A, pipe 1 and the "(N)"
                // suffix.
                _activeShort = "A1 (N)";
                // The culture name is compared exactly. Any name other than "de-DE" gets the
                // English label, including "en-US".
                string culture = Thread.CurrentThread.CurrentUICulture.ToString();
                switch (culture)
                {
                    case "de-DE":
                        // The starting long text has a tab after the colon, while intToStr writes
                        // a space and the pipe name, so the two forms differ until the first pipe
                        // change.
                        _strData = "\tAktiver Ausgang:\t";
                        break;
                    case "en":
                        _strData = "\tActive out:\t";
                        break;
                    default:
                        _strData = "\tActive out:\t";
                        break;
                }
            }
            /// <summary>
            /// Constructor with the pipe modes.
            /// </summary>
            /// <param name="mod"> modes of the pipe banks.</param>
            public velo(modus mod)
            {
                _velocity = 0;
                _pipeNo = 0;
                _activeShort = "A1(N)";
                string culture = Thread.CurrentThread.CurrentUICulture.ToString();
                switch (culture)
                {
                    case "de-DE":
                        _strData = "\tAktiver Ausgang:\t";
                        break;
                    case "en":
                        _strData = "\tActive out:\t";
                        break;
                    default:
                        _strData = "\tActive out:\t";
                        break;
                }
                // The bank modes are read from this object by reflection each time a pipe is
                // resolved, not when the velo is built.
                _modus = mod;
            }

            /// <summary>
            /// Velocity played. Setter and getter.
            /// </summary>
            public int playedVel
            {
                get
                {
                    return _velocity;
                }
                set
                {
                    // The velocity raises only on a change, and it plays no part in the text built
                    // for the active pipe.
                    if(_velocity != value)
                    {
                        _velocity = value;
                        OnPropertyChanged("playedVel");
                    }
                }
            }
            /// <summary>
            /// Returns the mode of the bank of the active pipe.
            /// </summary>
            /// <returns>Pipe Mode.</returns>
            public EMODUS getModusActivePipe()
            {
                // The bank letter is found by the same division as the texts. Pipe 30 gives 30 /
                // 12 = 2, character 'C', and method name "get_C".
                int oct = _pipeNo / 12;
                char octChar = (char)(65 + oct);
                string name = "get_" + octChar.ToString();
                // "get_C" is the name the compiler gives the getter of a property C, so this reads
                // that bank's mode by reflection. GetMethod returns null when modus has no public
                // method of that name, and the call then throws NullReferenceException. The result
                // must be a boxed EMODUS for the cast to succeed.
                return (EMODUS)_modus.GetType().GetMethod(name).Invoke(_modus, null);
            }

            /// <summary>
            /// Pipe played. Setter and getter.
            /// </summary>
            public int playedPipe
            {
                get
                {
                    return _pipeNo;
                }
                set
                {
                    // The text is rebuilt only when the number changes, so setting the current
                    // pipe again does not show a mode changed in between. A new velo starts at
                    // pipe 0, so setting 0 first keeps the starting texts.
                    if(_pipeNo != value)
                    {
                        _pipeNo = value;
                        // The texts are rebuilt before "playedPipe" is raised. Listeners therefore
                        // get the ActiveOutShort and PlayedTbVel events first and find the current
                        // texts when "playedPipe" arrives.
                        intToStr();
                        OnPropertyChanged("playedPipe");
                    }
                }
            }

            /// <summary>
            /// Sets the string value corresponding to the number of the played pipe.
            /// </summary>
            private void intToStr()
            {
                // The culture is read on every call, so a change of UI culture shows with the next
                // pipe played.
                string culture = Thread.CurrentThread.CurrentUICulture.ToString();
                string playedText = "";
                switch (culture)
                {
                    case "de-DE":
                        playedText = "\tAktiver Ausgang: ";
                        break;
                    case "en":
                        playedText = "\tActive out: ";
                        break;
                    default:
                        playedText = "\tActive out: ";
                        break;
                }

                // Pipe 25 gives bank index 2 and pipe (25 % 12) + 1 = 2, so both texts get "C2".
                int oct = _pipeNo / 12;
                int pipe = (_pipeNo % 12)+1;
                string shortText = "";
                shortText += ((char)(65 + oct)).ToString();
                shortText += pipe.ToString();
                playedText += ((char)(65 + oct)).ToString();
                playedText += pipe.ToString();

                char octChar = (char)(65 + oct);
                string name = "get_" + octChar.ToString();
                // The mode is looked up the same way as in getModusActivePipe, with the same need
                // for a getter named after the bank letter.
                EMODUS modusPipe = (EMODUS) _modus.GetType().GetMethod(name).Invoke(_modus, null);
                // A standard mode adds " (N)", so pipe 25 gives "C2 (N)" and, for an English
                // culture, "\tActive out: C2 (N)". A mode that matches none of the five cases adds
                // no suffix and leaves "C2".
                switch (modusPipe) {
                    case EMODUS.E_MSTANDARD:
                        playedText += " (N)";
                        shortText += " (N)";
                        break;
                    case EMODUS.E_MDYNAMIC:
                        playedText += " (D)";
                        shortText += " (D)";
                        break;
                    case EMODUS.E_MVELOCITY:
                        playedText += " (V)";
                        shortText += " (V)";
                        break;
                    case EMODUS.E_MPERKUSSIV:
                        playedText += " (P)";
                        shortText += " (P)";
                        break;
                    case EMODUS.E_MSTATIC:
                        playedText += " (S)";
                        shortText += " (S)";
                        break;

                }
                
                // Both texts are assigned through their properties, each of which raises only when
                // its text differs from the stored one.
                ActiveOutShort = shortText;
               
                PlayedTbVel = playedText;
            }
            /// <summary>
            /// backing store variable for velocity property.
            /// </summary>
            private int _velocity;
            /// <summary>
            /// backing store variable for pipe property.
            /// </summary>
            private int _pipeNo;
            /// <summary>
            /// backing store variable for string.
            /// </summary>
            private string _strData;
            /// <summary>
            /// backing store variable for short string.
            /// </summary>
            private string _activeShort;
            /// <summary>
            /// representing window data mode. This is now external.
            /// </summary>
            private modus _modus;

            /// <summary>
            /// string played. property for backing store _strData.
            /// </summary>
            public string PlayedTbVel
            {
                get { return _strData; }
                set
                {
                    // The long text raises PropertyChanged only when it differs, so playing a pipe
                    // in the same bank and mode, with the same pipe number, raises nothing.
                    if (_strData != value)
                    {
                        _strData = value;
                        OnPropertyChanged("PlayedTbVel");
                    }
                }
            }

            /// <summary>
            /// short string played. property for backing store _activeShort.
            /// </summary>
            public string ActiveOutShort
            {
                get { return _activeShort; }
                set
                {
                    if (_activeShort != value)
                    {
                        // The short text is compared the same way, so it raises only when the
                        // bank, pipe or mode suffix changes.
                        _activeShort = value;
                        OnPropertyChanged("ActiveOutShort");
                    }
                }
            }

            /// <summary>
            /// PropertyChanged event handling.
            /// </summary>
            /// <param name="property">name of property which has been changed.</param>
            protected void OnPropertyChanged(string property)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }
            /// <summary>
            /// PropertyChanged event.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}
