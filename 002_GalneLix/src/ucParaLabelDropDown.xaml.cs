/*
 * A parameter shown as a caption beside a drop-down of its values.
 */
namespace GalneLix
{
    public partial class ucParaLabelDropDown : System.Windows.Controls.UserControl
    {
        public ucParaLabelDropDown()
        {
            InitializeComponent();
        }
    }
}
