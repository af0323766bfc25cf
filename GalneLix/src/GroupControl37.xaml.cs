/*
 * Empty styled border panel; the constructor only loads the markup for it.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupControl37.xaml
    /// </summary>
    public partial class GroupControl37
    {
        public GroupControl37()
        {
            this.InitializeComponent();
        }
    }

}
