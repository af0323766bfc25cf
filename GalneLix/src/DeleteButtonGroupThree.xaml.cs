/*
 * A gcBase panel built solely by loading its XAML layout; it declares no members of its own.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per DeleteButtonGroupThree.xaml
    /// </summary>
    public partial class DeleteButtonGroupThree : gcBase
    {
        

        public DeleteButtonGroupThree()
        {
            InitializeComponent();
        }
    }
}
