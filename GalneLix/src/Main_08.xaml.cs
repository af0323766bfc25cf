/*
 * Screen with a ucBarraMenu docked on top over a grid holding an image and a
 * ucLanguageSelectionButton_03, with no logic beyond loading.
 */
using Seltefen.Models;
using Seltefen.Priv;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for Main_08.xaml
    /// </summary>
    public partial class Main_08 : UserControl
    {

        public Main_08()
        {
            InitializeComponent();
            // Main UC
        }

    }
}
