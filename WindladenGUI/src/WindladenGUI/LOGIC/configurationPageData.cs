/*
 * Holds a snapshot of one configuration page: a caption, a copied flag, and cloned sets of
 * eight-slot values, modes, note flags, a rule row and the global all-notes-off setting. SetData
 * fills the snapshot properties in one call; until then they are null. Only Copied and CopyText
 * raise PropertyChanged, each on every assignment even when unchanged.
 */
using System.ComponentModel;
using WindGUIv4.UTILITIES;
namespace WindladenGUI.LOGIC
{
        public class ConfigurationPageData: INotifyPropertyChanged
        {
            private bool _copied;
            private string _text;
            public event PropertyChangedEventHandler PropertyChanged;

            public ConfigurationPageData()
            {
                CopyText = "test";
                _copied = false;
            }
            /// <summary>
            /// The auto-properties raise no PropertyChanged. Replacing them, as SetData does, does
            /// not notify bindings on this object.
            /// </summary>
            public GlobalAllNotesOff GlobalAllNotesOff { get; set; }
            public bool Copied
            {
                get { return _copied; }
                set { _copied = value; OnPropertyChanged("Copied"); }
            }
            public string CopyText
            {
                get { return _text; }
                set
                {
                    _text = value;
                    OnPropertyChanged("CopyText");
                }
            }
            public thc Thc { get; set; }
            public modus Modus { get; set; }
            public boolProperty NoteOff { get; set; }
            public boolProperty NoteStrict { get; set; }
            public ruleDataGrid Parameter { get; set; }

            protected void OnPropertyChanged(string property)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }
            /// <summary>
            /// thc, modus, boolProperty and the rule row clone with lists of their own, and
            /// GlobalAllNotesOff holds only value fields, so later edits to the sources do not show
            /// up here. No argument may be null.
            /// </summary>
            public void SetData(thc _thc, modus _modus, boolProperty _noteOff,boolProperty _noteStrict, ruleDataGrid _parameter, GlobalAllNotesOff _globalData)
            {
                Thc = (thc)_thc.Clone();
                Modus = (modus)_modus.Clone();
                NoteOff = (boolProperty)_noteOff.Clone();
                NoteStrict = (boolProperty)_noteStrict.Clone();
                Parameter = (ruleDataGrid)_parameter.Clone();
                GlobalAllNotesOff = _globalData.Clone();
            }
        }
}
