/*
 * Panel that shows only an empty styled border, built entirely from its markup.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupControl40.xaml
    /// </summary>
    public partial class GroupControl40
    {
        public GroupControl40()
        {
            this.InitializeComponent();
        }
    }
}
