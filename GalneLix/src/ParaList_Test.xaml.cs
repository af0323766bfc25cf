/*
 * Code-behind for a test parameter-list view derived from ViewBase, which only loads its markup on
 * construction.
 */
using System.Windows;

namespace GalneLix
{
    // -------------------------------------------------------------------------
    /// <summary>
    /// Interaction logic for ParaList_Test.xaml
    /// </summary>
    public partial class ParaList_Test : ViewBase
    {
        public ParaList_Test()
        {
            this.InitializeComponent();
        }
    }
}
