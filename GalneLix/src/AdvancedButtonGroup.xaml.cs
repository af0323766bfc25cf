/*
 * Constructs a gcBase panel by loading its XAML layout; no code beyond that is added.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per AdvancedButtonGroup.xaml
    /// </summary>
    public partial class AdvancedButtonGroup : gcBase
    {
        public AdvancedButtonGroup()
        {
            InitializeComponent();
        }
    }
}
