/*
 * Bindable wrapper for a single ESOLOMUTE selection. It raises PropertyChanged("Selected") only
 * when the new value differs from the stored one.
 */
using System.ComponentModel;
using WindGUIv4.UTILITIES;

namespace WindladenGUI.LOGIC
{

        public class SoloMute: INotifyPropertyChanged
        {
            ESOLOMUTE _selectedMode;
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// A new instance ends in E_DEACTIVE. The field is first set to E_MUTE, so the setter
            /// sees a change if those values differ, though no subscriber can exist yet.
            /// </summary>
            public SoloMute()
            {
                _selectedMode = ESOLOMUTE.E_MUTE;
                Selected = ESOLOMUTE.E_DEACTIVE;
            }

            public ESOLOMUTE Selected
            {
                get { return _selectedMode; }
                set
                {
                    if (_selectedMode != value)
                    {
                        _selectedMode = value;
                        OnPropertyChanged("Selected");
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
