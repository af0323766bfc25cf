/*
 * Code-behind for a ViewBase screen whose construction just loads its markup.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for ParaList_05.xaml
    /// </summary>
    public partial class ParaList_05 : ViewBase
    {
        public ParaList_05()
        {
            this.InitializeComponent();
        }
    }
}
