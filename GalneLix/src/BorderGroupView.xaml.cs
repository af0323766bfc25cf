/*
 * Group panel with only an empty border named MainBorder and no code beyond initialization.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderGroupView.xaml
    /// </summary>
    public partial class BorderGroupView : gcBase
    {

        public BorderGroupView()
        {
            InitializeComponent();
        }

    }
}
