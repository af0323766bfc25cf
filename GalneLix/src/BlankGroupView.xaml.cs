/*
 * Empty group panel: its markup holds no controls, and everything it does comes from gcBase.
 */
using Seltefen;
using Seltefen.PPC.Log;
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BlankGroupView.xaml
    /// </summary>
    public partial class BlankGroupView : gcBase
    {

        public BlankGroupView()
        {
            InitializeComponent();
        }

    }
}
