/*
 * The unit on the start screens: firmware and loader it holds (version and date), its kit, its
 * number of cylinders, the user level in use and the state of the link, live from the view model.
 */
using System.Windows.Controls;

namespace GalneLix
{
    public partial class ucECUinfo_02 : UserControl
    {
        public ucECUinfo_02()
        {
            InitializeComponent();
        }
    }
}
