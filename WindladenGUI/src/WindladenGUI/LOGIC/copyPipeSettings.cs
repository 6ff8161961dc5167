/*
 * Builds a caption saying which output's settings were taken from which source address, and keeps
 * two sets of eight selection flags. setNumber turns an output index into a bank and a 1-based
 * number. update rebuilds the caption from those, the address in CopiedFromModul and the current
 * UI culture. Setting CopiedFromModul also calls update, so the caption follows whichever of the
 * two changed last. getISRDcopy reads the second flag set by bank letter.
 */
using System.ComponentModel;
using WindGUIv4.UTILITIES;
namespace WindladenGUI.LOGIC
{
        public class copyPipeSettings: INotifyPropertyChanged
        {
            private string _text;
            private int _numb;
            private int _bank;
            private boolProperty _copySettingsSelect;
            private boolProperty _copyISRD;
            public event PropertyChangedEventHandler PropertyChanged;
            private string _ip = "127.127.127.0";

            public copyPipeSettings()
            {
                _text = "";
                // _numb must be set before CopiedFromModul below, because that setter runs update.
                // With _bank still 0, the first caption names "A1".
                _numb = 1;
                CopiedFromModul = "127.0.0.1";
                _copySettingsSelect = new boolProperty();
                // A through G are set here, but H is left false in CopySelect. CopyISRDSelect
                // below sets all eight.
                _copySettingsSelect.A = true;
                _copySettingsSelect.B = true;
                _copySettingsSelect.C = true;
                _copySettingsSelect.D = true;
                _copySettingsSelect.E = true;
                _copySettingsSelect.F = true;
                _copySettingsSelect.G = true;
                _copyISRD = new boolProperty();
                _copyISRD.A = true;
                _copyISRD.B = true;
                _copyISRD.C = true;
                _copyISRD.D = true;
                _copyISRD.E = true;
                _copyISRD.F = true;
                _copyISRD.G = true;
                _copyISRD.H = true;
            }
            public string CopiedFromModul
            {
                get { return _ip; }
                set
                {
                    _ip = value;
                    update();
                    OnPropertyChanged("CopiedFromModul");
                }
            }

            /// <summary>
            /// Only the uppercase letters 'A' to 'H' map to a flag; any other char, including
            /// lowercase, returns false.
            /// </summary>
            public bool getISRDcopy(char bank)
            {
                switch (bank)
                {
                    case 'A': return _copyISRD.A;
                    case 'B': return _copyISRD.B;
                    case 'C': return _copyISRD.C;
                    case 'D': return _copyISRD.D;
                    case 'E': return _copyISRD.E;
                    case 'F': return _copyISRD.F;
                    case 'G': return _copyISRD.G;
                    case 'H': return _copyISRD.H;
                    default: return false;
                }
            }
            /// <summary>
            /// no=25 gives _bank 2 and _numb 2, so the caption names "C2". A negative index clears
            /// the caption but leaves the last bank and number in place. A later CopiedFromModul
            /// change then brings the old caption back.
            /// </summary>
            public void setNumber(int no)
            {
                if (no >= 0)
                {
                    _bank = no / 12;
                    _numb = (no % 12) + 1;
                    update();
                }
                else
                {
                    text = "";
                }
            }
            public void update()
            {
                string srtBankPipe = ((char)(_bank + 65)).ToString() + _numb.ToString();

                // Only the exact names "de-DE" and "en" match; other cultures, including "en-US",
                // get the German text. The English text has no trailing word after the address.
                string currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();
                switch (currentCulture)
                {
                    case "de-DE":
                        text = "Einstellungen " + srtBankPipe + " von IP:\n" + CopiedFromModul + " kopiert";
                        break;
                    case "en":
                        text = "Settings " + srtBankPipe + " from IP:\n" + CopiedFromModul;
                        break;
                    default:
                        text = "Einstellungen " + srtBankPipe + " von IP:\n" + CopiedFromModul + " kopiert";
                        break;
                }
            }
            /// <summary>
            /// Compares references, so assigning a different boolProperty with equal flags still
            /// raises the event, while the same instance raises nothing.
            /// </summary>
            public boolProperty CopySelect
            {
                get { return _copySettingsSelect; }
                set
                {
                    if (_copySettingsSelect != value)
                    {
                        _copySettingsSelect = value;
                        OnPropertyChanged("CopySelect");
                    }
                }
            }
            public boolProperty CopyISRDSelect
            {
                get { return _copyISRD; }
                set
                {
                    if (_copyISRD != value)
                    {
                        _copyISRD = value;
                        OnPropertyChanged("CopyISRDSelect");
                    }
                }
            }
            public string text
            {
                get { return _text; }
                set
                {
                    if (_text != value)
                    {
                        _text = value;
                        OnPropertyChanged("text");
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
