/*
 * The bar of an injector-size gauge: the whole range in red (recRosso), the tolerated band in
 * yellow (recGiallo), the good band in green (recVerde) and the cursor (circle); their owner places
 * them by their margins.
 */
namespace GalneLix
{
    public partial class ucBoxTuneCursor : System.Windows.Controls.UserControl
    {
        public ucBoxTuneCursor()
        {
            InitializeComponent();
        }
    }
}
