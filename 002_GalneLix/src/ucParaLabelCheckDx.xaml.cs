/*
 * An on/off parameter: its caption with the check box on the right.
 */
namespace GalneLix
{
    public partial class ucParaLabelCheckDx : System.Windows.Controls.UserControl
    {
        public ucParaLabelCheckDx()
        {
            InitializeComponent();
        }
    }
}
