/*
 * Code-behind for a parameter-list view derived from ViewBase, which only loads its markup on
 * construction.
 */
using System.Windows;

namespace GalneLix
{
    // -------------------------------------------------------------------------
    /// <summary>
    /// Interaction logic for ParaList_02.xaml
    /// </summary>
    public partial class ParaList_02 : ViewBase
    {
        public ParaList_02()
        {
            this.InitializeComponent();
        }
    }
}
