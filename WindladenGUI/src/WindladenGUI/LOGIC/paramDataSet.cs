/*
 * Holds twelve integer parameters, a calibration integer and a Ramp/Damp selection as bindable
 * properties with pd-prefixed names. The integer setters store only on change and raise
 * PropertyChanged with the property's name. pdRamp and pdDamp forward to an inner dynamic object
 * and raise on every assignment. Both constructors run initparamSet, and Clone gives the copy its
 * own inner dynamic object so the two sets can be edited apart.
 */
using System.ComponentModel;
using WindGUIv4.UTILITIES;
namespace WindladenGUI.LOGIC
{
        public class paramDataSet: INotifyPropertyChanged
        {
            int _iAi;
            int _iAr;
            int _iAs;
            int _iAd;
            int _iTi;
            int _iTr;
            int _iTs;
            int _iTd;
            int _iVelMin;
            int _iVelMax;
            int _iStak;
            int _iRepi;
            /// <summary>
            /// Holds the Ramp/Damp pair; pdRamp and pdDamp read and write straight through it. The
            /// object must exist before either is used, which initparamSet ensures.
            /// </summary>
            WindladenGUI.LOGIC.dynamic _dyn;
            /// <summary>
            /// Not touched by initparamSet, so it starts at the int default of 0 like the others.
            /// </summary>
            int _iCalib;
            /// <summary>
            /// Resets all twelve parameter fields to 0 and creates a fresh dynamic object. It
            /// writes the fields directly, so no PropertyChanged fires.
            /// </summary>
            private void initparamSet()
            {
                _iAi = 0;
                _iAr = 0;
                _iAs = 0;
                _iAd = 0;
                _iTi = 0;
                _iTr = 0;
                _iTs = 0;
                _iTd = 0;
                _iVelMax = 0;
                _iVelMin = 0;
                _iStak = 0;
                _iRepi = 0;
                _dyn = new WindladenGUI.LOGIC.dynamic();
                // A new dynamic starts with Ramp E_DINDELAY and Damp E_DOUTLINEAR, so only the
                // Ramp line changes anything. A parameter set thus starts with Ramp E_DINLINEAR.
                _dyn.Ramp = EDYNAMIC.E_DINLINEAR;
                _dyn.Damp = EDYNAMIC.E_DOUTLINEAR;
            }
            /// <summary>
            /// Both constructors rely on initparamSet to create _dyn. A constructor that skipped it
            /// would leave pdRamp and pdDamp throwing on first use.
            /// </summary>
            public paramDataSet()
            {
                initparamSet();
            }
            public paramDataSet(int id)
            {
                initparamSet();
            }
            /// <summary>
            /// The integers are copied and the clone gets its own Ramp/Damp object, so setting
            /// pdRamp or pdDamp on the clone leaves the original alone. Subscribers are copied too.
            /// </summary>
            public paramDataSet Clone()
            {
                paramDataSet copy = (paramDataSet)MemberwiseClone();
                copy._dyn = new WindladenGUI.LOGIC.dynamic { Ramp = _dyn.Ramp, Damp = _dyn.Damp };
                return copy;
            }
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// pdCalib and the other integer setters check for a change first, so assigning the
            /// same value raises nothing. Values are not range-checked.
            /// </summary>
            public int pdCalib
            {
                get { return _iCalib; }
                set
                {
                    if (_iCalib != value)
                    {
                        _iCalib = value;
                        OnPropertyChanged("pdCalib");
                    }
                }

            }

            public int pdAi
            {
                get { return _iAi; }
                set
                {
                    if (_iAi != value)
                    {
                        _iAi = value;
                        OnPropertyChanged("pdAi");
                    }
                }

            }

            public int pdAr
            {
                get { return _iAr; }
                set
                {
                    if (_iAr != value)
                    {
                        _iAr = value;
                        OnPropertyChanged("pdAr");
                    }
                }

                }

            public int pdAs
            {
                get { return _iAs; }
                set
                {
                    if (_iAs != value)
                    {
                        _iAs = value;
                        OnPropertyChanged("pdAs");
                    }
                }
            }

            public int pdAd
            {
                get { return _iAd; }
                set
                {
                    if (_iAd != value)
                    {
                        _iAd = value;
                        OnPropertyChanged("pdAd");
                    }
                }

            }

            public int pdTi
            {
                get { return _iTi; }
                set
                {
                    if (_iTi != value)
                    {
                        _iTi = value;
                        OnPropertyChanged("pdTi");
                    }
                }

                }


            public int pdTr
            {
                get { return _iTr; }
                set
                {
                    if (_iTr != value)
                    {
                        _iTr = value;
                        OnPropertyChanged("pdTr");
                    }
                }

                }

            public int pdTs
            {
                get { return _iTs; }
                set
                {
                    if (_iTs != value)
                    {
                        _iTs = value;
                        OnPropertyChanged("pdTs");
                    }
                }

                }

            public int pdTd
            {
                get { return _iTd; }
                set
                {
                    if (_iTd != value)
                    {
                        _iTd = value;
                        OnPropertyChanged("pdTd");
                    }
                }

                }

            /// <summary>
            /// pdVelMax and pdVelMin are independent; nothing keeps pdVelMin at or below pdVelMax.
            /// </summary>
            public int pdVelMax
            {
                get { return _iVelMax; }
                set
                {
                    if (_iVelMax != value)
                    {
                        _iVelMax = value;
                        OnPropertyChanged("pdVelMax");
                    }
                }

            }


            public int pdVelMin
            {
                get { return _iVelMin; }
                set
                {
                    if (_iVelMin != value)
                    {
                        _iVelMin = value;
                        OnPropertyChanged("pdVelMin");
                    }
                }

                }


            public int pdStak
            {
                get { return _iStak; }
                set
                {
                    if (_iStak != value)
                    {
                        _iStak = value;
                        OnPropertyChanged("pdStak");
                    }
                }

            }

            public int pdRepi
            {
                get { return _iRepi; }
                set
                {
                    if (_iRepi != value)
                    {
                        _iRepi = value;
                        OnPropertyChanged("pdRepi");
                    }
                }

            }

            /// <summary>
            /// There is no change check here: every assignment raises PropertyChanged("pdRamp").
            /// The inner dynamic raises its own "Ramp" event only on change, but nothing in this
            /// class subscribes to it.
            /// </summary>
            public EDYNAMIC pdRamp
            {
                get { return _dyn.Ramp; }
                set
                {
                    _dyn.Ramp = value;
                    OnPropertyChanged("pdRamp");
                }
            }
            /// <summary>
            /// Follows the same pattern as pdRamp, for the Damp half of the inner object.
            /// </summary>
            public EDYNAMIC pdDamp
            {
                get { return _dyn.Damp; }
                set
                {
                    _dyn.Damp = value;
                    OnPropertyChanged("pdDamp");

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
