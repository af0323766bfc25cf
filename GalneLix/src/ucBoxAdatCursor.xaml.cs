/*
 * The bar of an adaptivity cursor: the full range (rec), the tolerance band (recTol), the centre
 * line (line) and the cursor (circle); their owner places them by their margins.
 */
namespace GalneLix
{
    public partial class ucBoxAdatCursor : System.Windows.Controls.UserControl
    {
        public ucBoxAdatCursor()
        {
            InitializeComponent();
        }
    }
}
