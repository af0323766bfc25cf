/*
 * A "−" button.
 */
namespace GalneLix
{
    public partial class ucPulsanteMinus : System.Windows.Controls.UserControl
    {
        public ucPulsanteMinus()
        {
            InitializeComponent();
        }
    }
}
