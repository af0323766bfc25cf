/*
 * A "+" button.
 */
namespace GalneLix
{
    public partial class ucPulsantePlus : System.Windows.Controls.UserControl
    {
        public ucPulsantePlus()
        {
            InitializeComponent();
        }
    }
}
