/*
 * Builds a single empty Border, brd, from its markup and otherwise adds nothing to the base.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per gc_SensMAP_MQ.xaml
    /// </summary>
    public partial class gc_SensMAP_MQ : gcBase
    {
        public gc_SensMAP_MQ()
        {
            InitializeComponent();
        }
    }
}
