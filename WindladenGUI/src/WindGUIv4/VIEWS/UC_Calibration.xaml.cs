/*
 * Forwards slider changes from the calibration view to the ModulViewModel in DataContext. The PWM
 * slider calls ExecuteCmdSliderPWM and the other slider calls ExecuteCmdSlider, each passing the
 * slider itself as sender. DataContext must hold a ModulViewModel whenever a slider moves.
 */
using System.Windows;
using System.Windows.Controls;
using WindladenGUI.LOGIC;
using WindGUIv4.LOGIC;

namespace WindGUIv4.VIEWS
{
    /// <summary>
    /// Interaction logic for UC_Calibration.xaml
    /// </summary>
    public partial class UC_Calibration : UserControl
    {
        public UC_Calibration()
        {
            InitializeComponent();
        }
        private void SliderPWM_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ModulViewModel ModulModel = (ModulViewModel)DataContext;
            ModulModel.ExecuteCmdSliderPWM(sender);
        }
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ModulViewModel ModulModel = (ModulViewModel)DataContext;
            ModulModel.ExecuteCmdSlider(sender);
        }
    }
}
