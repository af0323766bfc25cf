/*
 * Panel holding the tRetroTemp drop-down; gcBase handles its visibility and border.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class RetroTempPanel : gcBase
    {
        public RetroTempPanel()
        {
            InitializeComponent();
        }
    }
}
