/*
 * The action cell of the installer-data table (InfoMap): a reset button on every row, which
 * clears that slot of the installer data in the unit ("FUNC=#=InfoInstallerReset#<row>"; below
 * level 100 the command leaves a slot of type 3 as it is).
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Seltefen.Priv;

namespace GalneLix
{
    public class InstallerDataButtomTemplateSelector : DataTemplateSelector
    {
        private static DataTemplate resetTemplate;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (resetTemplate == null)
            {
                FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
                button.SetValue(ContentControl.ContentProperty, "Reset");
                button.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(Reset_Click));
                resetTemplate = new DataTemplate { VisualTree = button };
                resetTemplate.Seal();
            }
            return resetTemplate;
        }

        private static void Reset_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject d = (DependencyObject)sender;
            while (d != null && !(d is DataGridRow))
                d = VisualTreeHelper.GetParent(d);
            if (d is DataGridRow row)
                Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=InfoInstallerReset#" + row.GetIndex());
        }
    }
}
