/*
 * Has no logic beyond a single mouse-button handler. That handler passes the clicked element on to
 * the ModulViewModel held in DataContext for the route description command.
 */
using System.Windows.Controls;
using System.Windows.Input;

using System.Windows;

using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Encodings.Web;
using System.IO.Ports;
using System.Windows.Markup;
using System.Windows.Threading;

using ClassWindNet;
using System.Windows.Controls.Primitives;

namespace WindGUIv4.VIEWS
{
    /// <summary>
    /// Interaktionslogik für uc_mode9.xaml
    /// </summary>
    public partial class UC_Mode9 : UserControl
    {
        public UC_Mode9()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event wird ausgelöst für die Routingbeschreibung.
        /// </summary>
        private void RouteDescriptionChanged(object sender, MouseButtonEventArgs e)
        {
            // DataContext must be a ModulViewModel; any other type makes this cast throw, and a
            // null context fails at the call below.
            WindGUIv4.LOGIC.ModulViewModel Modul =
            (WindGUIv4.LOGIC.ModulViewModel)this.DataContext;

            Modul.ExcecuteCmdRouteDescription(sender);

        }
    }
}
