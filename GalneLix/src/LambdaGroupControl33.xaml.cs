/*
 * Panel holding three lambda labels; all behaviour comes from its markup and base.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per LambdaGroupControl33.xaml
    /// </summary>
    public partial class LambdaGroupControl33
    {
        public LambdaGroupControl33()
        {
            this.InitializeComponent();
        }
    }
}
