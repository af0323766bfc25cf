/*
 * Scope screen: the charts with the recording commands below them; the lines show as the
 * user's colour settings say.
 */
namespace GalneLix
{
    public partial class ScopeList_04 : ScopeListView
    {
        public ScopeList_04()
        {
            InitializeComponent();
        }
    }
}
