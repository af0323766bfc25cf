/*
 * Declares two empty framed groups, BorderOnlyGroupB and BorderOnlyGroupC, each built on gcBase
 * with its own XAML holding only a named Border.
 */
namespace GalneLix
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Seltefen;
    using Seltefen.Common;
    using Seltefen.Priv;
    /// <summary>
    /// Logica di interazione per BorderOnlyGroupB.xaml
    /// </summary>
    public partial class BorderOnlyGroupB : gcBase
    {
        public BorderOnlyGroupB()
        {
            InitializeComponent();
        }
    }
    public partial class BorderOnlyGroupC : gcBase
    {
        public BorderOnlyGroupC()
        {
            InitializeComponent();
        }
    }
}
