/*
 * Two side-by-side text buttons that are refreshed together with the panel.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per TextButtonGroupControl29.xaml
    /// </summary>
    public partial class TextButtonGroupControl29
    {
        public TextButtonGroupControl29()
        {
            this.InitializeComponent();
        }

        public override void Refresh()
        {
            // Base refresh runs first, then each button refreshes its own content.
            base.Refresh();
            FirstTextButton.Refresh();
            SecondTextButton.Refresh();
        }
    }
}
