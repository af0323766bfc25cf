/*
 * Screen that docks a ucBarraMenu at the top over a ucECUinfo_02 panel; the constructor only loads
 * the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Seltefen.Models;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for Main_03.xaml
    /// </summary>
    public partial class Main_03 : UserControl
    {

        public Main_03()
        {
            InitializeComponent();
        }

    }
}
