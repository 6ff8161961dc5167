/*
 * Turns a flat output index into a bank letter and a 1-based pipe number, and keeps these as
 * bindable strings. It also keeps culture-dependent "apply to" captions and firmware, board name
 * and calibration strings. setNumber derives all four bank and pipe strings in one call; callers
 * set the other strings on their own. Each setter raises PropertyChanged only when the stored
 * string changes.
 */
using System.ComponentModel;
using WindGUIv4.UTILITIES;
namespace WindladenGUI.LOGIC
{
        public class bankAndPipeStr: INotifyPropertyChanged
        {
            private string _bankNo;
            private string _pipeNo;
            private string _bankApply;
            private string _pipeApply;
            private string _calibration;
            private string _fw;
            private string _modulName;
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// The defaults equal what setNumber(0) yields under the German or fallback culture.
            /// _calibration is left null.
            /// </summary>
            public bankAndPipeStr()
            {
                _bankNo = "A";
                _pipeNo = "1";
                _pipeApply = "Anwenden auf\nAusgang A1";
                _bankApply = "Anwenden auf\nBank A";
                _fw = "";
                _modulName = "";
            }


            /// <summary>
            /// Each bank holds twelve outputs. For no=14 the bank is 14 / 12 = 1, giving 'B', and
            /// the pipe is (14 % 12) + 1 = 3. Negative input is not rejected: no=-1 gives bank 0
            /// and pipe 0, i.e. "A" and "0". From 312 upward the letter passes 'Z'.
            /// </summary>
            public void setNumber(int no)
            {
                int bank = no / 12;
                int pipe = (no % 12) + 1;
                bankNo = ((char)(65 + bank)).ToString();
                pipeNo = pipe.ToString();

                // CurrentUICulture.ToString() returns the culture name, so only exactly "de-DE" or
                // the neutral "en" match. "en-US" and any other culture fall to the German
                // default.
                string currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();
                string s = "", q = "";
                switch (currentCulture)
                {
                    case "de-DE":
                        s = "Anwenden auf\nBank ";
                        q = "Anwenden auf\nAusgang ";
                        break;
                    case "en":
                        s = "Apply to\nBank ";
                        q = "Apply to\nOutput ";
                        break;
                    default:
                        s = "Anwenden auf\nBank ";
                        q = "Anwenden auf\nAusgang ";
                        break;
                }

                // The captions are rebuilt from bank and pipe directly, e.g. "Apply to\nOutput B3"
                // for no=14 under "en".
                bankApply = s + (char)(65 + bank);
                pipeApply = q + (char)(65 + bank) + pipe;
            }
            public string Firmware
            {
                get { return _fw; }
                set
                {
                    if (_fw != value)
                    {
                        _fw = value;
                        OnPropertyChanged("Firmware");
                    }
                }
            }
            /// <summary>
            /// The change check compares the raw value with the stored, underscored one. So
            /// assigning "Main Board" twice raises PropertyChanged both times. A null value throws
            /// at Replace.
            /// </summary>
            public string BoardName
            {
                get { return _modulName; }
                set
                {
                    if (_modulName != value)
                    {

                        _modulName = value.Replace(' ', '_');
                        OnPropertyChanged("BoardName");
                    }
                }
            }

            public string Calibration
            {
                get { return _calibration; }
                set
                {
                    if (_calibration != value)
                    {
                        _calibration = value;
                        OnPropertyChanged("Calibration");
                    }
                }
            }
            public string bankNo
            {
                get { return _bankNo; }
                set
                {
                    if (_bankNo != value)
                    {
                        _bankNo = value;
                        OnPropertyChanged("bankNo");
                    }
                }
            }
            public string pipeNo
            {
                get { return _pipeNo; }
                set
                {
                    if (_pipeNo != value)
                    {
                        _pipeNo = value;
                        OnPropertyChanged("pipeNo");
                    }
                }
            }
            public string bankApply
            {
                get { return _bankApply; }
                set
                {
                    if (_bankApply != value)
                    {
                        _bankApply = value;
                        OnPropertyChanged("bankApply");
                    }
                }
            }
            public string pipeApply
            {
                get { return _pipeApply; }
                set
                {
                    if (_pipeApply != value)
                    {
                        _pipeApply = value;
                        OnPropertyChanged("pipeApply");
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
