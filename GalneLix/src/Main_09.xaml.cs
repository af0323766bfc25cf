/*
 * Screen that docks a ucBarraMenu at the top above a ucECUinfo_02 panel, with no code beyond
 * loading the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Seltefen.Models;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for Main_09.xaml
    /// </summary>
   public partial class Main_09 : UserControl
    {
      public Main_09()
        {
            InitializeComponent();
       }
    }
}
