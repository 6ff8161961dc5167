/*
 * Stores eight booleans in a fixed-size list and exposes them as properties A through H, which map
 * to indexes 0 to 7. Every setter writes only when the value differs and then raises
 * PropertyChanged with its letter, so bindings see one event per real change. setAll copies
 * another instance flag by flag through those setters, and Clone gives the copy an independent
 * list. The indexed accessors depend on the constructor creating all eight entries.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WindGUIv4.UTILITIES;
namespace WindladenGUI.LOGIC
{
        public class boolProperty: INotifyPropertyChanged
        {
            /// <summary>
            /// Always holds exactly eight entries, created in the constructor. No member adds or
            /// removes items, so indexes 0 to 7 stay valid.
            /// </summary>
            private List<bool> _data;
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// The clone gets its own list of flags, so flag changes on either object leave the
            /// other alone. Subscribers are copied too.
            /// </summary>
            public object Clone()
            {
                boolProperty copy = (boolProperty)MemberwiseClone();
                copy._data = new List<bool>(_data);
                return copy;
            }
            /// <summary>
            /// All eight flags start false, and no event is raised while the list is filled.
            /// </summary>
            public boolProperty()
            {
                _data = new List<bool>();
                for (int i = 0; i < 8; i++)
                {
                    _data.Add(false);
                }
            }
            /// <summary>
            /// Copies through the setters rather than the list, so subscribers get one event for
            /// each flag that actually differs, in order A to H. The argument must not be null;
            /// passing this instance changes nothing.
            /// </summary>
            public void setAll(boolProperty data)
            {
                A = data.A;
                B = data.B;
                C = data.C;
                D = data.D;
                E = data.E;
                F = data.F;
                G = data.G;
                H = data.H;
            }
            /// <summary>
            /// A to H each guard with an inequality test, so assigning the current value raises
            /// nothing.
            /// </summary>
            public bool A
            {
                get { return _data[0]; }
                set
                {
                    if (_data[0] != value)
                    {
                        _data[0] = value;
                        OnPropertyChanged("A");
                    }
                }
            }
            public bool B
            {
                get { return _data[1]; }
                set
                {
                    if (_data[1] != value)
                    {
                        _data[1] = value;
                        OnPropertyChanged("B");
                    }
                }
            }
            public bool C
            {
                get { return _data[2]; }
                set
                {
                    if (_data[2] != value)
                    {
                        _data[2] = value;
                        OnPropertyChanged("C");
                    }
                }
            }
            public bool D
            {
                get { return _data[3]; }
                set
                {
                    if (_data[3] != value)
                    {
                        _data[3] = value;
                        OnPropertyChanged("D");
                    }
                }
            }
            public bool E
            {
                get { return _data[4]; }
                set
                {
                    if (_data[4] != value)
                    {
                        _data[4] = value;
                        OnPropertyChanged("E");
                    }
                }
            }
            public bool F
            {
                get { return _data[5]; }
                set
                {
                    if (_data[5] != value)
                    {
                        _data[5] = value;
                        OnPropertyChanged("F");
                    }
                }
            }
            public bool G
            {
                get { return _data[6]; }
                set
                {
                    if (_data[6] != value)
                    {
                        _data[6] = value;
                        OnPropertyChanged("G");
                    }
                }
            }

            public bool H
            {
                get { return _data[7]; }
                set
                {
                    if (_data[7] != value)
                    {
                        _data[7] = value;
                        OnPropertyChanged("H");
                    }
                }
            }

            /// <summary>
            /// Shared by all eight setters; it does nothing while no handler is attached.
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
