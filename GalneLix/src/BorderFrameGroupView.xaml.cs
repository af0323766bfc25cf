/*
 * Loads markup that contains just an empty MainBorder border and adds nothing to the gcBase
 * behaviour.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderFrameGroupView.xaml
    /// </summary>
    public partial class BorderFrameGroupView : gcBase
    {

        public BorderFrameGroupView()
        {
            InitializeComponent();            
        }

    }
}
