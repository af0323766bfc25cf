/*
 * An image of the screen (an icon), scaled to the space it is given.
 */
namespace GalneLix
{
    public partial class ucImg : System.Windows.Controls.UserControl
    {
        public ucImg()
        {
            InitializeComponent();
        }
    }
}
