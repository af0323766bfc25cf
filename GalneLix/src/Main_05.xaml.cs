/*
 * A grid holding a single ucECUinfo_02 panel; apart from loading the XAML there is no code here.
 */
using System.Windows;
using System.Windows.Controls;
using Seltefen.Models;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for Main_05.xaml
    /// </summary>
    public partial class Main_05 : UserControl
    {

        public Main_05()
        {
            InitializeComponent();
            // Main UC
        }

    }
}
