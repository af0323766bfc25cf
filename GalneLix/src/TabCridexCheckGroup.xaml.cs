/*
 * Framed panel that stacks one ucParaLabelBG field above four ucParaLabelCheckDx fields, declared
 * in its markup; the constructor only builds them.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per TabCridexCheckGroup.xaml
    /// </summary>
    public partial class TabCridexCheckGroup : gcBase
    {
        public TabCridexCheckGroup()
        {
            InitializeComponent();
        }
    }
}
