/*
 * Bindable flag whose ConnectFinished property starts false and raises PropertyChanged only when
 * it flips.
 */
using System.ComponentModel;
using WindGUIv4.UTILITIES;
namespace WindladenGUI.LOGIC
{
        public class connectionRdy: INotifyPropertyChanged
        {
            private bool _isAllowedToClick;
            public event PropertyChangedEventHandler PropertyChanged;
            public connectionRdy()
            {
                // The field is already false by default, so this assignment raises nothing and
                // leaves the state as it was.
                ConnectFinished = false;
            }

            public bool ConnectFinished
            {
                get { return _isAllowedToClick; }
                set
                {
                    if (_isAllowedToClick != value)
                    {
                        _isAllowedToClick = value;
                        OnPropertyChanged("ConnectFinished");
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
