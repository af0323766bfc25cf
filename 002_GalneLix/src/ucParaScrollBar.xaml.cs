/*
 * A parameter set by moving a bar between its limits.
 */
namespace GalneLix
{
    public partial class ucParaScrollBar : System.Windows.Controls.UserControl
    {
        public ucParaScrollBar()
        {
            InitializeComponent();
        }
    }
}
