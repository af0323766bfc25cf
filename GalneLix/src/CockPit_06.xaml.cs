/*
 * Dashboard control holding an image button and a parameter label, declared wholly in XAML with no
 * added logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per CockPit_06.xaml
    /// </summary>
    public partial class CockPit_06 : UserControl
    {
        public CockPit_06()
        {
            InitializeComponent();
        }

    }
}
