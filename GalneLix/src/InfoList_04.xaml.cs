/*
 * ViewBase view whose code-behind only loads its XAML, with no added logic.
 */
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for InfoList_04.xaml
    /// </summary>
    public partial class InfoList_04 : ViewBase
    {
        public InfoList_04()
        {
            InitializeComponent();
        }
    }
}
