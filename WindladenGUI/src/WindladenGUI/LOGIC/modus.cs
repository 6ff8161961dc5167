/*
 * Stores one EMODUS per slot A to H in an eight-entry collection and exposes each slot as a
 * bindable property. Unlike the boolean and integer sets, these setters write and raise
 * PropertyChanged on every assignment, even when the value is the same. Clone copies the
 * collection, so the copy can be edited on its own.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using WindGUIv4.UTILITIES;
namespace WindladenGUI.LOGIC
{
        public class modus: INotifyPropertyChanged
        {

            /// <summary>
            /// Holds exactly eight entries from the constructor onward. Nothing adds or removes
            /// items, so the indexes 0 to 7 behind A to H stay valid.
            /// </summary>
            private ObservableCollection<EMODUS> _selectedModus;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// The clone gets its own list of modes, so setting A on the clone leaves the original
            /// alone. PropertyChanged subscribers are copied as well.
            /// </summary>
            public object Clone()
            {
                modus copy = (modus)MemberwiseClone();
                copy._selectedModus = new ObservableCollection<EMODUS>(_selectedModus);
                return copy;
            }

            /// <summary>
            /// Fills all eight slots with E_MSTATIC so the list has its full length, then sets each
            /// slot to E_MSTANDARD through the setters. A new instance therefore reports
            /// E_MSTANDARD everywhere.
            /// </summary>
            public modus()
            {
                _selectedModus = new ObservableCollection<EMODUS>();
                for (int i = 0; i < 8; i++)
                {
                    _selectedModus.Add(EMODUS.E_MSTATIC);
                }

                A = EMODUS.E_MSTANDARD;
                B = EMODUS.E_MSTANDARD;
                C = EMODUS.E_MSTANDARD;
                D = EMODUS.E_MSTANDARD;
                E = EMODUS.E_MSTANDARD;
                F = EMODUS.E_MSTANDARD;
                G = EMODUS.E_MSTANDARD;
                H = EMODUS.E_MSTANDARD;
            }
            /// <summary>
            /// There is no equality check: assigning the current mode still raises
            /// PropertyChanged("A"). The same holds for B to H.
            /// </summary>
            public EMODUS A
            {
                get { return _selectedModus[0]; }
                set
                {
                    _selectedModus[0] = value;
                    OnPropertyChanged("A");
                }
            }
            public EMODUS B
            {
                get { return _selectedModus[1]; }
                set
                {
                    _selectedModus[1] = value;
                    OnPropertyChanged("B");
                }
            }
            public EMODUS C
            {
                get { return _selectedModus[2]; }
                set
                {
                    _selectedModus[2] = value;
                    OnPropertyChanged("C");
                }
            }
            public EMODUS D
            {
                get { return _selectedModus[3]; }
                set
                {
                    _selectedModus[3] = value;
                    OnPropertyChanged("D");
                }
            }
            public EMODUS E
            {
                get { return _selectedModus[4]; }
                set
                {
                    _selectedModus[4] = value;
                    OnPropertyChanged("E");
                }
            }
            public EMODUS F
            {
                get { return _selectedModus[5]; }
                set
                {
                    _selectedModus[5] = value;
                    OnPropertyChanged("F");
                }
            }
            public EMODUS G
            {
                get { return _selectedModus[6]; }
                set
                {
                    _selectedModus[6] = value;
                    OnPropertyChanged("G");
                }
            }
            public EMODUS H
            {
                get { return _selectedModus[7]; }
                set
                {
                    _selectedModus[7] = value;
                    OnPropertyChanged("H");
                }
            }

            /// <summary>
            /// Raises the event with the given name; it does nothing while no handler is attached.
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
