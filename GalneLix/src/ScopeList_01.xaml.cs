/*
 * Scope screen: the recording, file and colour commands and the list of lines on the left of the
 * charts, and under them the slider over a recording from a file.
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
