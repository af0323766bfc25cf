/*
 * Panel showing a multi-line caption of up to ten lines without scrolling.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupControl31.xaml
    /// </summary>
    public partial class GroupControl31
    {
        public GroupControl31()
        {
            this.InitializeComponent();
        }
    }
}
