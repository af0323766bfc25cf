/*
 * Group panel hosting one labelled drop-down named minon inside MainBorder; it has no logic of its
 * own.
 */
using Seltefen;
using Seltefen.Priv;
using Seltefen.ViewModels;
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per MinOnGroupView.xaml
    /// </summary>
    public partial class MinOnGroupView : gcBase
    {

        public MinOnGroupView()
        {
            InitializeComponent();            
        }

    }
}
