/*
 * Frames a single ucLabel named Offset inside a Border; the constructor only builds the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per OffsetLabelGroup.xaml
    /// </summary>
    public partial class OffsetLabelGroup : gcBase
    {
        public OffsetLabelGroup()
        {
            InitializeComponent();
        }
    }
}
