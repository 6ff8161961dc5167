/*
 * Bindable pair of EDYNAMIC selections, Ramp and Damp, each raising PropertyChanged only when its
 * value changes.
 */
using System.ComponentModel;
using WindGUIv4.UTILITIES;

namespace WindladenGUI.LOGIC
{
        public class dynamic: INotifyPropertyChanged
        {
            EDYNAMIC _selectedRamp;
            EDYNAMIC _selectedDamp;
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// A new instance ends with Ramp E_DINDELAY and Damp E_DOUTLINEAR. The field seeds only
            /// decide whether those setter calls count as changes, and no subscriber exists yet.
            /// </summary>
            public dynamic()
            {
                _selectedRamp = EDYNAMIC.E_DINLINEAR;
                _selectedDamp = EDYNAMIC.E_DINLINEAR;
                Ramp = EDYNAMIC.E_DINDELAY;
                Damp = EDYNAMIC.E_DOUTLINEAR;
            }
            public EDYNAMIC Ramp
            {
                get { return _selectedRamp; }
                set
                {
                    if (_selectedRamp != value)
                    {
                        _selectedRamp = value;
                        OnPropertyChanged("Ramp");
                    }
                }
            }
            public EDYNAMIC Damp
            {
                get { return _selectedDamp; }
                set
                {
                    if (_selectedDamp != value)
                    {
                        _selectedDamp = value;
                        OnPropertyChanged("Damp");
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
