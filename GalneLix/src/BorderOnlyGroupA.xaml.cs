/*
 * Provides an empty framed group: a single named Border built on gcBase, with no behaviour of its
 * own.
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
    /// Logica di interazione per BorderOnlyGroupA.xaml
    /// </summary>
    public partial class BorderOnlyGroupA : gcBase
    {
        public BorderOnlyGroupA()
        {
            InitializeComponent();
        }
    }
}
