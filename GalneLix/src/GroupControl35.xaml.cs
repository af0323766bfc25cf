/*
 * Empty styled border panel whose constructor just loads its markup definition.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupControl35.xaml
    /// </summary>
    public partial class GroupControl35
    {
        public GroupControl35()
        {
            this.InitializeComponent();
        }
    }
}
