/*
 * A parameter shown read-only: its caption beside its value.
 */
namespace GalneLix
{
    public partial class ucParaLabelLabel : System.Windows.Controls.UserControl
    {
        public ucParaLabelLabel()
        {
            InitializeComponent();
        }
    }
}
