/*
 * Panel containing a single text button; behaviour comes from markup and base.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupControl30.xaml
    /// </summary>
    public partial class GroupControl30
    {
        public GroupControl30()
        {
            this.InitializeComponent();
        }
    }
}
