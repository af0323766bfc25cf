/*
 * Code-behind for a UserControl whose constructor only loads its markup, adding no behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for ParaTabOri.xaml
    /// </summary>
    public partial class ParaTabOri : UserControl
    {
        public ParaTabOri()
        {
            this.InitializeComponent();
        }

    }
}
