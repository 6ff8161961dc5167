/*
 * Stores eight integers in a fixed list, exposed as thcA to thcH at indexes 0 to 7. Each setter
 * raises PropertyChanged only on a real change. setAll copies another instance through those
 * setters, and Clone gives the copy an independent list. ThcToString packs the eight values into a
 * string by treating each value as a character code.
 */
using System.Collections.Generic;
using System.ComponentModel;
namespace WindladenGUI.LOGIC
{
        public class thc: INotifyPropertyChanged
        {
            /// <summary>
            /// Always holds eight entries, created in the constructor; the indexed accessors depend
            /// on that count.
            /// </summary>
            private List<int> _data;
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// All eight values start at 0. They are filled directly, so no events fire.
            /// </summary>
            public thc()
            {
                _data = new List<int>();
                for (int i = 0; i < 8; i++)
                {
                    _data.Add(0);
                }
            }

            /// <summary>
            /// The clone gets its own list of values, so writing thcA on either object leaves the
            /// other alone. Subscribers are copied as well.
            /// </summary>
            public object Clone()
            {
                thc copy = (thc)MemberwiseClone();
                copy._data = new List<int>(_data);
                return copy;
            }
            /// <summary>
            /// Goes through the setters, so only values that differ raise PropertyChanged, in order
            /// thcA to thcH. data must not be null.
            /// </summary>
            public void setAll(thc data)
            {
                thcA = data.thcA;
                thcB = data.thcB;
                thcC = data.thcC;
                thcD = data.thcD;
                thcE = data.thcE;
                thcF = data.thcF;
                thcG = data.thcG;
                thcH = data.thcH;
            }
            /// <summary>
            /// Reads the argument, not this instance. Each value is cast to one UTF-16 char, so
            /// thcA = 65 and thcB = 66 start the result with "AB", and the result has eight chars.
            /// </summary>
            public string ThcToString(thc data)
            {
                // The leading "" forces string concatenation; without it the chars would be added
                // together as numbers.
                return "" + ((char)data.thcA) + ((char)data.thcB) + ((char)data.thcC) + ((char)data.thcD) + ((char)data.thcE) + ((char)data.thcF) + ((char)data.thcG) + ((char)data.thcH);
            }
            /// <summary>
            /// thcA to thcH share one pattern: compare, store, then raise the event with the
            /// property's own name.
            /// </summary>
            public int thcA
            {
                get { return _data[0]; }
                set
                {
                    if (_data[0] != value)
                    {
                        _data[0] = value;
                        OnPropertyChanged("thcA");
                    }
                }
            }

            public int thcB
            {
                get { return _data[1]; }
                set
                {
                    if (_data[1] != value)
                    {
                        _data[1] = value;
                        OnPropertyChanged("thcB");
                    }
                }
            }
            public int thcC
            {
                get { return _data[2]; }
                set
                {
                    if (_data[2] != value)
                    {
                        _data[2] = value;
                        OnPropertyChanged("thcC");
                    }
                }
            }
            public int thcD
            {
                get { return _data[3]; }
                set
                {
                    if (_data[3] != value)
                    {
                        _data[3] = value;
                        OnPropertyChanged("thcD");
                    }
                }
            }
            public int thcE
            {
                get { return _data[4]; }
                set
                {
                    if (_data[4] != value)
                    {
                        _data[4] = value;
                        OnPropertyChanged("thcE");
                    }
                }
            }
            public int thcF
            {
                get { return _data[5]; }
                set
                {
                    if (_data[5] != value)
                    {
                        _data[5] = value;
                        OnPropertyChanged("thcF");
                    }
                }
            }
            public int thcG
            {
                get { return _data[6]; }
                set
                {
                    if (_data[6] != value)
                    {
                        _data[6] = value;
                        OnPropertyChanged("thcG");
                    }
                }
            }
            public int thcH
            {
                get { return _data[7]; }
                set
                {
                    if (_data[7] != value)
                    {
                        _data[7] = value;
                        OnPropertyChanged("thcH");
                    }
                }
            }
            /// <summary>
            /// Does nothing while no handler is attached.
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
