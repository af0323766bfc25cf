/*
 * A gcBase panel that just loads its XAML layout and adds nothing else.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per PlainGroup.xaml
    /// </summary>
    public partial class PlainGroup : gcBase
    {
        public PlainGroup()
        {
            InitializeComponent();
        }
    }
}
