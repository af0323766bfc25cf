/*
 * A childless MainBorder border is the whole markup; the class keeps all gcBase behaviour without
 * overriding anything.
 */
using Seltefen;
using Seltefen.Priv;
using Seltefen.ViewModels;
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderStripGroupView.xaml
    /// </summary>
    public partial class BorderStripGroupView : gcBase
    {

        public BorderStripGroupView()
        {
            InitializeComponent();            
        }

    }
}
