/*
 * Scope screen: the recording commands and the list of lines above the charts.
 */
namespace GalneLix
{
    public partial class ScopeList_03 : ScopeListView
    {
        public ScopeList_03()
        {
            InitializeComponent();
        }
    }
}
