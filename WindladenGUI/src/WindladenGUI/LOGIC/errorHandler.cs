/*
 * Provides only the PropertyChanged plumbing; it declares no properties, and nothing here calls
 * OnPropertyChanged.
 */
using System.ComponentModel;
using WindGUIv4.UTILITIES;
namespace WindladenGUI.LOGIC
{
        public class ErrorHandler: INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            protected void OnPropertyChanged(string property)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }

        }
}
