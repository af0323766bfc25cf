/*
 * ViewBase view whose code-behind only loads its XAML, with no other logic.
 */
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for InfoList_50.xaml
    /// </summary>
    public partial class InfoList_50 : ViewBase
    {
        public InfoList_50()
        {
            InitializeComponent();
        }
    }
}
