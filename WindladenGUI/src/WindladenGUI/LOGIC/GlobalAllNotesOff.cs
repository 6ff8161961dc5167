/*
 * Holds one all-notes-off selection and a visibility flag as a bindable object. Each setter stores
 * a new value and raises PropertyChanged with the property's name only when the value actually
 * changes.
 */
using System.ComponentModel;
using WindGUIv4.UTILITIES;
namespace WindladenGUI.LOGIC
{
        public class GlobalAllNotesOff: INotifyPropertyChanged
        {
            ERESETALLNOTESOFF _globalAllNotesOff;
            public event PropertyChangedEventHandler PropertyChanged;
            private bool _vis;

            /// <summary>
            /// Both fields are value types, so the memberwise copy is fully independent. The clone
            /// also starts with the same PropertyChanged subscribers.
            /// </summary>
            public GlobalAllNotesOff Clone()
            {
                return (GlobalAllNotesOff)MemberwiseClone();
            }

            public GlobalAllNotesOff()
            {
                // The field is seeded with the same value that Selected gets next, so that
                // assignment is a no-op and raises nothing.
                _globalAllNotesOff = ERESETALLNOTESOFF.ACTIVE;
                Selected = ERESETALLNOTESOFF.ACTIVE;
                Visible = true;
            }

            public ERESETALLNOTESOFF Selected
            {
                get { return _globalAllNotesOff; }
                set
                {
                    if (_globalAllNotesOff != value)
                    {
                        _globalAllNotesOff = value;
                        OnPropertyChanged("Selected");
                    }
                }
            }

            public bool Visible
            {
                get { return _vis; }
                set
                {
                    if (_vis != value)
                    {
                        _vis = value;
                        OnPropertyChanged("Visible");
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
