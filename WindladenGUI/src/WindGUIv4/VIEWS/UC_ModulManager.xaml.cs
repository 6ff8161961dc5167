/*
 * Button handlers of the overview tab that pass the ModulList of the inherited ConnectionManager
 * to fileAction's ExportIpList or ImportIpList. A DataContext of another type makes the cast
 * throw, and a null one fails on ModulList.
 */
using System.Windows;
using System.Windows.Controls;
using WindladenGUI.LOGIC;

namespace WindGUIv4.VIEWS
{
    /// <summary>
    /// Overview tab. Its DataContext is the ConnectionManager, inherited from the tab.
    /// </summary>
    public partial class UC_ModulManager : UserControl
    {
        public UC_ModulManager()
        {
            InitializeComponent();
        }

        private void ExportIpList_Click(object sender, RoutedEventArgs e)
        {
            fileAction.ExportIpList(((ConnectionManager)DataContext).ModulList);
        }

        private void ImportIpList_Click(object sender, RoutedEventArgs e)
        {
            fileAction.ImportIpList(((ConnectionManager)DataContext).ModulList);
        }
    }
}
