/*
 * Code-behind for a scope-list view derived from ViewBase, which only loads its markup on
 * construction.
 */
using System.Windows;

namespace GalneLix
{
    // -------------------------------------------------------------------------
    /// <summary>
    /// Interaction logic for ScopeList_50.xaml
    /// </summary>
    public partial class ScopeList_50 : ViewBase
    {
        public ScopeList_50()
        {
            this.InitializeComponent();
        }
    }
}
