/*
 * Edits one routing rule in a dialog. The constructors start from either a blank rule or a copy of
 * a given rule, bind it as DataContext, and then either hide the MIDI port fields or switch to the
 * service or calibration layout. Confirming copies every text box into the working rule, publishes
 * a further copy as returnData and sets returnType to true. Aborting sets returnType to false and,
 * in service routing only, first writes the boxes into the caller's original object. Both results
 * are set before the window closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using WindladenGUI.LOGIC;


namespace WindGUIv4.VIEWS
{
    /// <summary>
    /// Interaktionslogik für newRule.xaml
    /// </summary>
    public partial class NewRuleWindow : Window
    {
        /// <summary>
        /// Becomes true only when the service-routing layout is applied, not the calibration one,
        /// and decides whether Abort writes back into _origData.
        /// </summary>
        bool _isService;
        ruleDataGrid _data;
        /// <summary>
        /// Holds the caller's object by reference and is null for the two constructors that take no
        /// rule.
        /// </summary>
        ruleDataGrid _origData;

        /// <summary>
        /// Starts from a blank rule with every field visible and nothing to restore.
        /// </summary>
        public NewRuleWindow()
        {
            _isService = false;
            _data = new ruleDataGrid();
            InitializeComponent();

           this.DataContext = _data;

        }

        /// <summary>
        /// extendedMidiCheck must come after InitializeComponent and after _data exists, because it
        /// touches named controls and sets port values on _data.
        /// </summary>
        public NewRuleWindow(bool isExtended)
        {
            _isService = false;
            _data = new ruleDataGrid();
            InitializeComponent();
            this.DataContext = _data;
            extendedMidiCheck(isExtended);


        }

        // Wenn das Programm in den Service-Modus geht, verändert sich die Beschrifung des Buttons. Parallel werden bestimmte Eingabefelder geschlossen
        private void isServiceRouteCheck(bool isChecked, bool isCalib)
        {
            if (!isChecked)
            {
                string butDescr = "";
                string cancelButDescr = "";
                // The match is exact, so only "en" gets English text; for example, "en-US" or
                // "fr-FR" fall to the default branch and get German.
                string cultDescr = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();

                if (isCalib)
                {
                    switch (cultDescr)
                    {
                        case "de-DE":
                            butDescr = "Kalibrierung starten";
                            cancelButDescr = "Abbrechen";
                            break;
                        case "en":
                            butDescr = "Start Calibration";
                            cancelButDescr = "Abort";
                            break;
                        default:
                            butDescr = "Kalibrierung starten";
                            cancelButDescr = "Abbrechen";
                            break;
                    }
                }
                else
                {
                    switch (cultDescr)
                    {
                        case "de-DE":
                            butDescr = "Service-Routing einschalten";
                            cancelButDescr = "Service-Routing speichern";
                            break;
                        case "en":
                            butDescr = "Switch on Service-Routing";
                            cancelButDescr = "Save Service-Routing";
                            break;
                        default:
                            butDescr = "Service-Routing einschalten";
                            cancelButDescr = "Service-Routing speichern";
                            break;
                    }

                    // In calibration mode this flag stays false, so Abort just closes without
                    // writing back.
                    _isService = true;
                }

                butAdd.Content = butDescr;
                butAbort.Content = cancelButDescr;
                tbRecvPort.Visibility = System.Windows.Visibility.Hidden;
                labelTonPort.Visibility = System.Windows.Visibility.Hidden;
                tbTransp.Visibility = System.Windows.Visibility.Hidden;
                labelTransp.Visibility = System.Windows.Visibility.Hidden;
                gbComment.Visibility = System.Windows.Visibility.Hidden;
                // The register group is Collapsed and gives up its layout space, while the other
                // controls are Hidden and keep theirs.
                gbRegister.Visibility = System.Windows.Visibility.Collapsed;

            }
        }

        private void extendedMidiCheck(bool isExtended)
        {
            // In non-extended mode both port boxes and their labels are collapsed and both ports
            // are forced to "0" in _data; extended mode changes nothing.
            if (!isExtended)
            {
                tbRegPort.Visibility = System.Windows.Visibility.Collapsed;
                tbRecvPort.Visibility = System.Windows.Visibility.Collapsed;
                labelTonPort.Visibility = System.Windows.Visibility.Collapsed;
                labelRegPort.Visibility = System.Windows.Visibility.Collapsed;
                _data.dgStopPort = "0";
                _data.dgRecvPort = "0";
            }

        }

        /// <summary>
        /// Works on a copy so the caller's rule only changes through an explicit write, and
        /// _isService keeps its default of false.
        /// </summary>
        public NewRuleWindow(ruleDataGrid data, bool isExtended)
        {

            _origData = data;
            _data = data.copy();

            InitializeComponent();
            this.DataContext = _data;
            extendedMidiCheck(isExtended);

        }

        /// <summary>
        /// This constructor does not call extendedMidiCheck, so the port fields stay visible unless
        /// the service layout hides the receive port.
        /// </summary>
        public NewRuleWindow(ruleDataGrid data, bool isExtended, bool isService, bool isCalib)
        {
            _data = data.copy();
            _origData = data;

            InitializeComponent();
            this.DataContext = _data;
            // isServiceRouteCheck applies the service or calibration layout when its first
            // argument is false.
            isServiceRouteCheck(!isService, isCalib);

        }
        private void butAddRouting_Click(object sender, RoutedEventArgs e)
        {
            this.saveDataToStruct();
            returnType = true;
            this.Close();
        }
        private void butAbort_Click(object sender, RoutedEventArgs e)
        {
            // Bei Service-Routing müssen bestimmte Felder noch mit den Ursprungswerten gefüllt werden.
            if (_isService)
            {
                // _origData is the reference the caller passed in, so the current box contents
                // land directly in the caller's rule, and its dgChecked becomes false.
                this.saveDataToStruct(_origData);
            }
            returnType = false;
            this.Close();
        }


        /// <summary>
        /// Only the parameterless saveDataToStruct sets this, so it stays null after Abort.
        /// </summary>
        public ruleDataGrid returnData { get; set; }
        /// <summary>
        /// Set to true on confirm and false on Abort; if the window closes any other way it keeps
        /// its default of false.
        /// </summary>
        public bool returnType { get; set; }

        private void saveDataToStruct()
        {
            _data.dgStopPort = tbRegPort.Text;
            _data.dgStopChn = tbRegChn.Text;
            _data.dgStopNote = tbRegNote.Text;
            _data.dgRecvPort = tbRecvPort.Text;
            _data.dgRecvChn = tbRecvChn.Text;
            _data.dgStartNote = tbStartNote.Text;
            _data.dgEndNote = tbEndNote.Text;
            _data.dgStartBank = tbStartBank.Text;
            _data.dgEndBank = tbEndBank.Text;
            _data.dgFirstOut = tbFirstOut.Text;
            _data.dgTransposition = tbTransp.Text;
            _data.dgPlayMode = tbPlayMode.Text;
            _data.dgComment = tbComment.Text;
            // Every saved rule leaves with dgChecked set to false, whatever it was before.
            _data.dgChecked = false;

            // The caller gets the result of copy() rather than _data itself, which stays bound as
            // DataContext.
            returnData = _data.copy(); 
        }

        /// <summary>
        /// Uses the same field mapping as the overload above, but writes into the given object and
        /// leaves returnData untouched.
        /// </summary>
        private void saveDataToStruct(ruleDataGrid target)
        {
            target.dgStopPort = tbRegPort.Text;
            target.dgStopChn = tbRegChn.Text;
            target.dgStopNote = tbRegNote.Text;
            target.dgRecvPort = tbRecvPort.Text;
            target.dgRecvChn = tbRecvChn.Text;
            target.dgStartNote = tbStartNote.Text;
            target.dgEndNote = tbEndNote.Text;
            target.dgStartBank = tbStartBank.Text;
            target.dgEndBank = tbEndBank.Text;
            target.dgFirstOut = tbFirstOut.Text;
            target.dgTransposition = tbTransp.Text;
            target.dgPlayMode = tbPlayMode.Text;
            target.dgComment = tbComment.Text;
            target.dgChecked = false;
        }
        private void AllowToAdd_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
             // Keeps the command disabled while the bound rule reports errors.
             e.CanExecute = !_data.HasErrors;
        }

        private void AllowToAdd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.saveDataToStruct();
            returnType = true;
            this.Close();
        }


    }

    public static class CustomCommands
    {
        /// <summary>
        /// The command is static, so one instance is shared by every window; its text and name are
        /// both "AllowToAdd".
        /// </summary>
        public static readonly RoutedUICommand AllowToAdd = new RoutedUICommand
        (
            "AllowToAdd", 
            "AllowToAdd",
            typeof(CustomCommands)
        );      
    }
}
