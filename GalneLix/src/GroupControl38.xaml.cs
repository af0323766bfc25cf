/*
 * Panel made of one empty styled border, with no behaviour beyond loading markup.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupControl38.xaml
    /// </summary>
    public partial class GroupControl38
    {
        public GroupControl38()
        {
            this.InitializeComponent();
        }
    }
}
