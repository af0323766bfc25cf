/*
 * Empty bordered panel whose Refresh, instead of the base level check, only hides it when
 * Seltefen.Priv.Execution.Ver is false.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class gc00000_test : gcBase
    {
        public gc00000_test()
        {
            InitializeComponent();
            Refresh();
        }

        public override void Refresh()
        {
            if (!Seltefen.Priv.Execution.Ver)
            {
                this.Visibility = Visibility.Hidden;
            }
        }
    }
}
