/*
 * On first load outside the designer, binds the progress bar's value and colour to a live engine
 * value, then hides the panel and applies the user level.
 */
using System.ComponentModel;


namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per SmagGroupControl27.xaml
    /// </summary>
    public partial class SmagGroupControl27
    {
        public SmagGroupControl27()
        {
            this.InitializeComponent();
        }

        public override void gcBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
           
            if (!loaded)
            {
                loaded = true;
                if (DesignerProperties.GetIsInDesignMode(this)) return;
                // The path is resolved against the DataContext, so the bar updates once a context
                // exposing TABSMAGMASK_EX is set.
                barSmag.SetBinding(
                                    System.Windows.Controls.Primitives.RangeBase.ValueProperty,
                                    "TABSMAGMASK_EX.ValueDouble"
                                    );
                var smagFgBinding = new System.Windows.Data.Binding("TABSMAGMASK_EX.Brush");
                // The value passes through BrushNameToBrushConverter before it sets the bar's
                // colour.
                smagFgBinding.Converter = new BrushNameToBrushConverter();

                barSmag.SetBinding(
                                    System.Windows.Controls.Control.ForegroundProperty,
                                    smagFgBinding
                                    );

                this.Visibility = System.Windows.Visibility.Hidden;
                VerifyUserLevel();
            }
        }
    }
}
