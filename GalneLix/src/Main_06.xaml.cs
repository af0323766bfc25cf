/*
 * Screen that shows only a ucECUinfo_02 panel in a grid; its constructor does nothing but load the
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Seltefen.Models;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for Main_06.xaml
    /// </summary>
    public partial class Main_06 : UserControl
    {

        public Main_06()
        {
            InitializeComponent();
            //Main UC
        }

    }
}
