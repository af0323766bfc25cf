/*
 * Panel whose markup is a single empty named Border; the constructor only loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderOnlyGroup.xaml
    /// </summary>
    public partial class BorderOnlyGroup : gcBase
    {
        public BorderOnlyGroup()
        {
            InitializeComponent();
        }
    }
}
