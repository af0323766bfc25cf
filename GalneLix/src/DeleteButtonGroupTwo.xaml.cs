/*
 * Another gcBase panel that only loads its XAML layout in the constructor and adds no behaviour.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per DeleteButtonGroupTwo.xaml
    /// </summary>
    public partial class DeleteButtonGroupTwo : gcBase
    {
        

        public DeleteButtonGroupTwo()
        {
            InitializeComponent();
        }
    }
}
