/*
 * Three-row grid panel that hides itself and then refreshes on first load, except in the designer.
 */
using System.ComponentModel;
using System.Windows;


namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per RowGroupControl34.xaml
    /// </summary>
    public partial class RowGroupControl34
    {
        public RowGroupControl34()
        {
            this.InitializeComponent();
        }

        public override void gcBase_Loaded(object sender, RoutedEventArgs e)
         {
		 // The loaded flag keeps this to one run, since WPF can raise Loaded more than once.
		 if (!loaded)
		 {
			loaded = true;
			if (DesignerProperties.GetIsInDesignMode(this)) return;
			this.Visibility = System.Windows.Visibility.Hidden;
			Refresh();
		 }
         }
    }

}
