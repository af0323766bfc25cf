/*
 * Panel consisting of a styled border with no content or extra behaviour.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupControl36.xaml
    /// </summary>
    public partial class GroupControl36
    {
        public GroupControl36()
        {
            this.InitializeComponent();
        }
    }
}
