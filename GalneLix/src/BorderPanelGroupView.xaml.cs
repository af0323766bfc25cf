/*
 * Empty panel: the markup has only the MainBorder border, and the class just loads that markup.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderPanelGroupView.xaml
    /// </summary>
    public partial class BorderPanelGroupView : gcBase
    {
        
        public BorderPanelGroupView()
        {
            InitializeComponent();            
        }

    }
}
