/*
 * User control whose XAML is a single empty Grid; the constructor does nothing but load it.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for LineTabVert.xaml
    /// </summary>
    public partial class LineTabVert : UserControl
    {
        public LineTabVert()
        {
            InitializeComponent();
        }
    }
}
