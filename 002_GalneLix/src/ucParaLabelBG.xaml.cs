/*
 * A parameter's caption on a coloured background (the control's Background).
 */
namespace GalneLix
{
    public partial class ucParaLabelBG : System.Windows.Controls.UserControl
    {
        public ucParaLabelBG()
        {
            InitializeComponent();
        }
    }
}
