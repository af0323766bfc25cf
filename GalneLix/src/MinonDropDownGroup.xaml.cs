/*
 * Wraps one ucParaLabelDropDown field named minon in a Border; the code only builds the markup and
 * adds no behaviour.
 */
using Seltefen;
using Seltefen.Common;
using Seltefen.Priv;
using Seltefen.SF;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per MinonDropDownGroup.xaml
    /// </summary>
    public partial class MinonDropDownGroup : gcBase
    {
        public MinonDropDownGroup()
        {
            InitializeComponent();
        }
    }
}
