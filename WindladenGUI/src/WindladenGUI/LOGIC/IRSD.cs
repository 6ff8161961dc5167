/*
 * Bindable record of one named parameter with an integer value, a minimum and a maximum. The
 * setters store whatever they get and do not clamp Value into the range. Each setter raises
 * PropertyChanged on every assignment, even when the value is unchanged.
 */
using System.ComponentModel;
using WindGUIv4.UTILITIES;
namespace WindladenGUI.LOGIC
{
        public class IRSD: INotifyPropertyChanged
        {
            private int _min;
            private int _max;
            private int _val;
            private windladeEnums.EPARAMETER _name;

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Fills the fields directly, so no events fire. The default range is 0 to 100 with
            /// Value 0.
            /// </summary>
            public IRSD()
            {
                _min = 0;
                _max = 100;
                _val = 0;
                _name = windladeEnums.EPARAMETER.E_AD;
            }

            /// <summary>
            /// Assigns through the setters in the order min, max, value, name. Nothing is
            /// validated, so new IRSD(n, 150, 0, 100) keeps Value 150.
            /// </summary>
            public IRSD(windladeEnums.EPARAMETER name, int val, int min, int max)
            {
                Minimum = min;
                Maximum = max;
                Value = val;
                Name = name;
            }
            public windladeEnums.EPARAMETER Name
            {
                get { return _name; }
                set
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }

            }
            public int Maximum
            {
                get { return _max; }
                set
                {
                    _max = value;
                    OnPropertyChanged("Maximum");
                }
            }
            public int Minimum
            {
                get { return _min; }
                set
                {
                    _min = value;
                    OnPropertyChanged("Minimum");
                }
            }
            public int Value
            {
                get { return _val; }
                set
                {
                    _val = value;
                    OnPropertyChanged("Value");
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
