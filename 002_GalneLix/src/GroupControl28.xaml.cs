/*
 * Panel with a minus and a plus button, defined entirely in markup.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupControl28.xaml
    /// </summary>
    public partial class GroupControl28
    {
        public GroupControl28()
        {
            this.InitializeComponent();
        }
    }
}
