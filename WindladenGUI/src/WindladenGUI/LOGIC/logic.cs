/*
 * Holds the logic object, which creates one network and one fileAction instance and turns a pipe
 * number into a letter-and-number label. It also holds bindable list models for combo boxes:
 * ComboBox keeps an index list and a selected number and raises PropertyChanged on each
 * assignment. NetAdapterBox derives from it and rebuilds its names and ids from a list of network
 * interfaces on every read. LogEntry pairs a timestamp with a message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
namespace WindladenGUI.LOGIC
{
    public class logic
    {        
        public network _network;
        public fileAction _file;

        public logic()
        {
           
          _network = new network();
          _file = new fileAction();
        }

        public void setParameter(int paramNo, int value)
        {
        }
        public void getParameter(int parmNo, int value)
        {

        }

        /// <summary>
        /// Each block of twelve pipe numbers gets a letter, and the position within the block
        /// counts from 1. For no = 14 the block is 1, so the letter is 'B' and the count is 14 - 12
        /// + 1 = 3. param 0 returns "3", 1 returns "B", 2 returns "B3", and any other param returns
        /// the initial "A".
        /// </summary>
        public String convertPipeToString(int no, int param)
        {
            String result = "A";
            int _octave = no / 12;
            int _noteCnt = no - _octave * 12 + 1;
            // Adding 65 maps block 0 to 'A', block 1 to 'B', and so on.
            char _note = (char)(_octave + 65);

            switch (param)
            {
                case 0:
                    result = _noteCnt.ToString(); // Wert zurück
                    break;

                case 1:
                    result = _note.ToString(); // Buchstaben zurück
                    break;

                case 2:
                    result = _note.ToString() + _noteCnt.ToString(); // Gesamt zurück
                    break;
            }
            return result;
        }


        private void requestPipeParams(int pipeNo, List<int> listData)
        {

        }
    }


    public class NetAdapterBox : ComboBox
    {
        private System.Collections.ObjectModel.ObservableCollection<System.Net.NetworkInformation.NetworkInterface> _InterfaceList;
        public System.Collections.ObjectModel.ObservableCollection<System.Net.NetworkInformation.NetworkInterface> InterfaceList
        {
            get
            {
                // Created on first read, and again after null is assigned, so the getter never
                // returns null.
                if (_InterfaceList == null)
                {
                    _InterfaceList = new System.Collections.ObjectModel.ObservableCollection<System.Net.NetworkInformation.NetworkInterface>();
                    return _InterfaceList;
                }
                else
                {
                    return _InterfaceList;
                }
            }
            set
            {
                _InterfaceList = value;
                OnPropertyChanged("InterfaceList");
            }
        }

        /// <summary>
        /// A new collection of interface ids is built on every read, so changes to the returned
        /// collection are neither kept nor reported.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> ID
        {
            get
            {
                System.Collections.ObjectModel.ObservableCollection<string> tmpList = new System.Collections.ObjectModel.ObservableCollection<string>();
                foreach (System.Net.NetworkInformation.NetworkInterface item in this.InterfaceList)
                {
                    tmpList.Add(item.Id);
                }
                return tmpList;
            }
            set
            {
            }
        }


        /// <summary>
        /// Overrides the base list with interface names, rebuilt on every read. Assigning discards
        /// the value and only raises IndexList, so bound views read the names again.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<string> IndexList
        {
            get
            {
                System.Collections.ObjectModel.ObservableCollection<string> tmpList = new System.Collections.ObjectModel.ObservableCollection<string>();
                foreach (System.Net.NetworkInformation.NetworkInterface item in this.InterfaceList)
                {
                    tmpList.Add(item.Name);
                }
                return tmpList;
            }
            set
            {
                OnPropertyChanged("IndexList");
            }
        }
    }

    public class ComboBox : INotifyPropertyChanged
    {
        private int _Number;
        private System.Collections.ObjectModel.ObservableCollection<string> _List;

        public virtual System.Collections.ObjectModel.ObservableCollection<string> IndexList {
            get
            {
                if (_List == null)
                {
                    _List = new System.Collections.ObjectModel.ObservableCollection<string>();
                    return _List;
                }
                else
                {
                    return _List;
                }
            }
            set
            {
                _List = value;
                OnPropertyChanged("IndexList");
            }
        }

        public int IndexNumber
        {
            get
            {
                return _Number;
            }
            set
            {
                // Raised on every assignment, even when the value is unchanged.
                _Number = value;
                OnPropertyChanged("IndexNumber");
            }
        }

        

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string property)
        {
            // PropertyChanged is null while nothing is subscribed, so it is checked before it is
            // raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    public class LogEntry 
    {
        public float Timestamp { get; set; } 
        public string Message { get; set; }
    }
}
