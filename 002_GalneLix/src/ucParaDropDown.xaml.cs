/*
 * A parameter shown as a drop-down of its values, without caption.
 */
namespace GalneLix
{
    public partial class ucParaDropDown : System.Windows.Controls.UserControl
    {
        public ucParaDropDown()
        {
            InitializeComponent();
        }
    }
}
