/*
 * Scope screen: the recording commands and the list of lines on the left of the charts.
 */
namespace GalneLix
{
    public partial class ScopeList_01 : ScopeListView
    {
        public ScopeList_01()
        {
            InitializeComponent();
        }
    }
}
