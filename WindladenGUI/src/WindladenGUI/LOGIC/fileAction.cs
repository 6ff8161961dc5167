/*
 * Reads and writes three kinds of files through Windows open and save dialogs, all starting in the
 * user's documents folder. Routing rules are kept as lines of ';'-separated fields: saveRules
 * writes PROJECT, CHEST and VERSION lines and then one RULE line per grid row, and loadRules reads
 * those keys back, plus THC and NOTEOFF lines, into lists and ref strings the caller owns. Program
 * settings are bundled into a jsonData object and round-tripped with System.Text.Json, so
 * jsonData's property names are the JSON keys in both directions. IP lists hold one address per
 * line, with semicolons in place of dots.
 */
namespace WindladenGUI.LOGIC
{
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
   
    public class fileAction
    {
        public fileAction()
        {

        }
        /// <summary>
        /// Laden von Routing Parametern
        /// </summary>
        public bool loadRules( List<int> dataTHC, List<bool> dataAllNotesOff, List<List<string>> dataRules, ref String _name, ref String projNo, ref String _routingVers)
        {
            // Returns false when the dialog is cancelled or any open, read or parse step throws,
            // and true otherwise, even if the file held no recognised lines. The three lists are
            // filled in place, so the caller must pass existing instances, and each ref string
            // changes only when its key line is present.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Standard Laden Verzeichnis
            openFileDialog.Filter = "csv Dateien (*.csv)|*.csv|Alle Dateien (*.*)|*.*";
            openFileDialog.InitialDirectory = System.Environment.GetFolderPath(
            System.Environment.SpecialFolder.Personal);
            if (openFileDialog.ShowDialog() == true)
            {
                string fileName = openFileDialog.FileName;
                try
                {
                    WindGUIv4.UTILITIES.CsvFileReader reader = new WindGUIv4.UTILITIES.CsvFileReader(File.Open(fileName, FileMode.Open));
                    WindGUIv4.UTILITIES.CsvRow row = new WindGUIv4.UTILITIES.CsvRow();
                    List<string> dataArray = new List<string>();
                    if (reader != null)
                    {
                        // The lists are cleared before parsing, so a failure partway through
                        // leaves them holding only what was read up to that point while the method
                        // reports false.
                        dataTHC.Clear();
                        dataAllNotesOff.Clear();
                        dataRules.Clear();
                 
                        while (reader.ReadRow(row))
                        {
                            // Only the first element of each row is kept, and it is split on ';'
                            // below.
                            dataArray.Add(row.ElementAt(0));
                        }
                        reader.Close();

                        foreach (var _value in dataArray)
                        {
                            // Lines whose first field matches no key are ignored, including the
                            // '#' comment and header lines that saveRules writes.
                            string[] fields = _value.Split(';');
                            if (fields.ElementAt(0) == "RULE")
                            {
                                // Every field after the key is kept as a string, however many
                                // there are, so "RULE;1;2;3" adds the list ["1","2","3"].
                                List<string> ruleFields = new List<string>();
                                for (int i = 1, j = fields.Length; i < j; i++)
                                {
                                    ruleFields.Add(fields.ElementAt(i));
                                }
                                dataRules.Add(ruleFields);
                            }
                            else if (fields.ElementAt(0) == "THC")
                            {
                                int _temp = 0;
                                // Exactly fields 1 to 8 are read, giving eight integers per THC
                                // line. A line with fewer fields or a non-numeric value throws,
                                // and the method returns false.
                                for (int i = 1; i < 9; i++)
                                {
                                    _temp = int.Parse(fields.ElementAt(i));
                                    dataTHC.Add(_temp);
                                }
                            }
                            else if (fields.ElementAt(0) == "NOTEOFF")
                            {
                                for (int i = 1; i < 9; i++)
                                {
                                    // Only the value 1 means true, and any other integer gives
                                    // false. For example, "NOTEOFF;1;0;0;0;0;0;0;2" yields true
                                    // followed by seven falses.
                                    if (int.Parse(fields.ElementAt(i)) == 1)
                                    {
                                        dataAllNotesOff.Add(true);
                                    }
                                    else
                                    {
                                        dataAllNotesOff.Add(false);
                                    }
                                }
                            }
                            else if (fields.ElementAt(0) == "PROJECT")
                            {
                                // If a key line appears more than once, the last one wins.
                                projNo = fields.ElementAt(1);
                            }
                            else if (fields.ElementAt(0) == "CHEST")
                            {
                                _name = fields.ElementAt(1);
                            }
                            else if (fields.ElementAt(0) == "VERSION")
                            {
                                _routingVers = fields.ElementAt(1);
                            }
                        }
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            } 
        }
        /// <summary>
        /// Sichern von Routing Parametern
        /// </summary>
        public void saveRules(System.Collections.ObjectModel.ObservableCollection<ruleDataGrid> rulesData, String _name, String projNo, String _routingVers)
        {
            // The dialog result is not checked. A cancelled dialog leaves FileName empty, so the
            // test below is what skips writing.
            SaveFileDialog savefile = new SaveFileDialog();
            savefile.Filter = "csv Dateien (*.csv)|*.csv|Alle Dateien (*.*)|*.*";
            savefile.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            savefile.Title = "Routing Parameters";
            savefile.ShowDialog();
            if (savefile.FileName != null && savefile.FileName != "")
            {
                string fileName = savefile.FileName;

                string stringToWrite = "";
                stringToWrite += "# Project\n";
                stringToWrite += "PROJECT;"+ projNo+"\n";
                stringToWrite += "# Chest\n";
                stringToWrite += "CHEST;"+_name + "\n";
                stringToWrite += "# Version\n";
                stringToWrite += "VERSION;"+ _routingVers + "\n";
                stringToWrite += "# Routing\n";
                // This header lists the column order of the RULE lines. loadRules skips it and
                // returns each rule's fields in this same order.
                stringToWrite += "#;SP;SCN;SN;RP;RCN;NS;NE;BS;BE;FST;TR;PLYMD;COMMENT\n";
                for (int i = 0, j = rulesData.Count; i < j; i++)
                {
                    int RCN;
                    int.TryParse(rulesData.ElementAt(i).dgRecvChn, out RCN);
                    int SCN;
                    int.TryParse(rulesData.ElementAt(i).dgStopChn, out SCN);
                    SCN--;
                    // Each grid row becomes one line of thirteen ';'-joined fields in header
                    // order, written as the grid holds them.
                    stringToWrite += "RULE;"+ rulesData.ElementAt(i).dgStopPort + ";" + rulesData.ElementAt(i).dgStopChn + ";" + rulesData.ElementAt(i).dgStopNote 
                        + ";" + rulesData.ElementAt(i).dgRecvPort + ";" + rulesData.ElementAt(i).dgRecvChn + ";" + rulesData.ElementAt(i).dgStartNote 
                        + ";" + rulesData.ElementAt(i).dgEndNote + ";" + rulesData.ElementAt(i).dgStartBank + ";" + rulesData.ElementAt(i).dgEndBank 
                        + ";" + rulesData.ElementAt(i).dgFirstOut + ";" + rulesData.ElementAt(i).dgTransposition + ";" + rulesData.ElementAt(i).dgPlayMode + ";" + rulesData.ElementAt(i).dgComment + "\n";
                }
                stringToWrite += "\n";
                System.IO.File.WriteAllText(fileName, stringToWrite);
            }
        }
        /// <summary>
        /// Laden von Einstellungen
        /// </summary>
        public IList<paramDataSet> loadProgramSettings(IList<paramDataSet> _modulDataSet, modus modus, boolProperty noteStrict, boolProperty allNotesOff, ref bool isAllCorrect)
        {
            // Built from the caller's current objects before anything is read, so parameters
            // already holds valid references if deserialisation throws.
            jsonData parameters = new LOGIC.jsonData(_modulDataSet, modus, noteStrict, allNotesOff);
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "json Dateien (*.json)|*.json|Alle Dateien (*.*)|*.*";
            openFileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            openFileDialog.Title = "Import";
            // The dialog result is not checked. On cancel FileName is empty, ReadAllText throws,
            // and the catch returns the caller's list with isAllCorrect set to false.
            openFileDialog.ShowDialog();
            if (openFileDialog.FileName != null)
            {
                string fileName = openFileDialog.FileName;
                try
                {
                    // Deserialize relies on jsonData's parameterless constructor and public
                    // setters. A file without a modus object leaves parameters.modus null, so the
                    // copying below throws and the catch runs.
                    parameters = System.Text.Json.JsonSerializer.Deserialize<LOGIC.jsonData>(System.IO.File.ReadAllText(fileName));
                    // Modes A to H are copied into the caller's existing modus object, and the two
                    // boolProperty objects are updated through setAll, so references to those
                    // objects held elsewhere stay in use.
                    modus.A = parameters.modus.A;
                    modus.B = parameters.modus.B;
                    modus.C = parameters.modus.C;
                    modus.D = parameters.modus.D;
                    modus.E = parameters.modus.E;
                    modus.F = parameters.modus.F;
                    modus.G = parameters.modus.G;
                    modus.H = parameters.modus.H;
                    noteStrict.setAll(parameters.noteStrict);
                    allNotesOff.setAll(parameters.allNoteOff);
                    isAllCorrect = true;

                    // The module list returned is the deserialised one, not the list passed in, so
                    // the caller has to use the return value.
                    return parameters.modulData;
                }
                catch
                {
                    // isAllCorrect tells the caller which path ran. On failure the list passed in
                    // is returned as it came.
                    isAllCorrect = false;
                    noteStrict = parameters.noteStrict;
                    allNotesOff = parameters.allNoteOff;
                    return _modulDataSet;
                }
            }
            else
            {
                noteStrict = parameters.noteStrict;
                allNotesOff = parameters.allNoteOff;
                isAllCorrect = false;
                return _modulDataSet;
            }
        }
        /// <summary>
        /// Sichern von Einstellungen
        /// </summary>
        public void saveProgramSettings(IList<paramDataSet> _modulDataSet, modus modus, boolProperty noteStrict, boolProperty allNotesOff)
        {
            // Wraps the caller's objects by reference. The serializer writes modulData, modus,
            // noteStrict and allNoteOff, the same names loadProgramSettings reads back.
            jsonData parameters = new LOGIC.jsonData(_modulDataSet, modus, noteStrict, allNotesOff);
            SaveFileDialog savefile = new SaveFileDialog();
            savefile.Filter = "json Dateien (*.json)|*.json|Alle Dateien (*.*)|*.*";
            savefile.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            savefile.Title = "Export";
            if (savefile.ShowDialog() == true && savefile.FileName != null)
            {
                string fileName = savefile.FileName;
                System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions{ WriteIndented = true };
                string json = System.Text.Json.JsonSerializer.Serialize(parameters, options);
                System.IO.File.WriteAllText(fileName, json);
            }
        }
        /// <summary>
        /// IP Liste importieren
        /// </summary>
        public static void ImportIpList(System.Collections.ObjectModel.ObservableCollection<IpGridData> data)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "csv Dateien (*.csv)|*.csv|Alle Dateien (*.*)|*.*";
            openFileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            openFileDialog.Title = "IP Import";
            openFileDialog.ShowDialog();
            if (openFileDialog.FileName != null)
            {
                string fileName = openFileDialog.FileName;
                try
                {
                    // The file is read whole before the grid is cleared, so a cancelled dialog
                    // (empty name) or a file that cannot be read leaves the grid as it was.
                    var lines = File.ReadAllLines(fileName);
                    data.Clear();

                    for (int i = 0, j = lines.Count(); i < j; i++)
                    {
                        string value = lines.ElementAt(i);
                        value = value.Replace(';', '.');
                        System.Net.IPAddress ipAdress;
                        if (System.Net.IPAddress.TryParse(value, out ipAdress))
                        {
                            IpGridData gridItem = new IpGridData();
                            gridItem.IpModulInfo = value;
                            data.Add(gridItem);
                        }                            
                    }
                }
                catch
                {
                }                
            }
        }
        /// <summary>
        /// IP Liste exportieren
        /// </summary>
        public static void ExportIpList(System.Collections.ObjectModel.ObservableCollection<IpGridData> data)
        {
            SaveFileDialog savefile = new SaveFileDialog();
            savefile.Filter = "csv Dateien (*.csv)|*.csv|Alle Dateien (*.*)|*.*";
            savefile.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            savefile.Title = "IP Export";
            if (savefile.ShowDialog() == true && savefile.FileName != null)
            {
                // StreamWriter creates or overwrites the file. Each entry goes on its own line
                // with dots turned into semicolons, which is the inverse of ImportIpList.
                var file = new StreamWriter(savefile.FileName);

                for (int i = 0, j = data.Count(); i < j; i++)
                {
                    string ip = data.ElementAt(i).IpModulInfo;
                    ip = ip.Replace('.', ';');
                    file.WriteLine(ip);
                }
                file.Close();
            }
        }
    }

    /// <summary>
    /// Plain container that System.Text.Json reads and writes. The parameterless constructor is
    /// used when deserialising, and the four public properties, under their exact names, form the
    /// JSON document.
    /// </summary>
    public class jsonData
    {
        public jsonData()
        {

        }

        /// <summary>
        /// Stores the given references rather than copies, so serialisation reads the objects'
        /// state at the time it runs.
        /// </summary>
        public jsonData(IList<paramDataSet> data, modus modus, boolProperty noteStrict, boolProperty allNotesOff)
        {
            _modus = modus;
            _modulData = data;
            _noteStrictCnt = noteStrict;
            _allNotesOff = allNotesOff;
        }
        private IList<paramDataSet> _modulData;

        public IList<paramDataSet> modulData
        {
            get
            {
                return _modulData;
            }
            set
            {
                _modulData = value;
            }
        }

        private modus _modus;

        public modus modus
        {
            get
            {
                return _modus;
            }
            set
            {
                _modus = value;
            }
        }

        private boolProperty _noteStrictCnt;

        public boolProperty noteStrict
        {
            get
            {
                return _noteStrictCnt;
            }
            set
            {
                _noteStrictCnt = value;
            }
        }

        private boolProperty _allNotesOff;

        /// <summary>
        /// Serialised under the key allNoteOff, which differs from the constructor's allNotesOff
        /// parameter name. Settings files must use the property name.
        /// </summary>
        public boolProperty allNoteOff
        {
            get
            {
                return _allNotesOff;
            }
            set
            {
                _allNotesOff = value;
            }
        }
    }
}
