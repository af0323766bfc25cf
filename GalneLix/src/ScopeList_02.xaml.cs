/*
 * Scope screen: the recording commands and the list of lines on the right of the charts.
 */
namespace GalneLix
{
    public partial class ScopeList_02 : ScopeListView
    {
        public ScopeList_02()
        {
            InitializeComponent();
        }
    }
}
