/*
 * Group panel holding a single labelled drop-down named exp; it adds no logic to gcBase.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per ExpLabelGroupView.xaml
    /// </summary>
    public partial class ExpLabelGroupView : gcBase
    {

        public ExpLabelGroupView()
        {
            InitializeComponent();
        }

    }
}
