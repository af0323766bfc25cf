/*
 * Holds only an empty MainBorder border; all of its behaviour is inherited unchanged from gcBase.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderHostGroupView.xaml
    /// </summary>
    public partial class BorderHostGroupView : gcBase
    {

        public BorderHostGroupView()
        {
            InitializeComponent();            
        }

    }
}
