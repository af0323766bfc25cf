/*
 * A gcBase panel whose constructor only loads its XAML markup; no other logic is defined here.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per DeleteButtonGroupOne.xaml
    /// </summary>
    public partial class DeleteButtonGroupOne : gcBase
    {
        public DeleteButtonGroupOne()
        {
            InitializeComponent();
        }
    }
}
