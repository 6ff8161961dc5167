namespace WindGUIv4.VIEWS
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaktionslogik für UC_Configuration.xaml
    /// </summary>
    public partial class Configuration_UC : UserControl
    {
        public Configuration_UC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event wenn am Slider der Wert verändert wird.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Every slider in the layout shares this handler, so the sender is passed on to tell
            // them apart; the cast assumes the DataContext is a ModulViewModel and throws
            // otherwise.
            WindGUIv4.LOGIC.ModulViewModel Modul = (WindGUIv4.LOGIC.ModulViewModel)this.DataContext;
            Modul.ExecuteCmdSlider(sender);
        }

        /// <summary>
        /// Event wird ausgelöst für die MIDI Paramater.
        /// </summary>
        private void MidiParameterChanged(object sender, TextChangedEventArgs e)
        {
            // Fires on every keystroke in each MIDI parameter box, including the play mode box, so
            // the view model sees partial input.
            WindGUIv4.LOGIC.ModulViewModel Modul =
            (WindGUIv4.LOGIC.ModulViewModel)this.DataContext;
            Modul.ExecuteCmdMidiParameter(sender);

        }
    }
}
