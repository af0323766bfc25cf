/*
 * Fills the combo box cbRaggio with radius choices from 1 to 20 the first time the control loads.
 * It then selects a default and shows the control. The list is built only outside the designer,
 * and the loaded flag keeps it from being added twice.
 */
namespace GalneLix
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Seltefen;
    using Seltefen.Common;
    using Seltefen.Priv;
    /// <summary>
    /// Logica di interazione per RadiusSelectorView.xaml
    /// </summary>
    public partial class RadiusSelectorView : gcBase
    {
        public RadiusSelectorView()
        {
            InitializeComponent();
        }

        public override void gcBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.loaded)
            {
                this.loaded = true;
                if (!DesignerProperties.GetIsInDesignMode(this)) //dentro il designer non devo contattare il TcpServer
                {
                    // The pipe-separated list is split into twenty ComboBoxItems whose content is
                    // the number text. RemoveEmptyEntries drops any empty piece between doubled
                    // separators.
                    String cl = "1|2|3|4|5|6|7|8|9|10|11|12|13|14|15|16|17|18|19|20";
                    string[] elementsToAdd = cl.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string item in elementsToAdd)
                    {
                        ComboBoxItem comboItem = new ComboBoxItem();
                        comboItem.Content = item;
                        cbRaggio.Items.Add(comboItem);
                    }
                    // Index 3 is the fourth item, so the default radius shown is "4".
                    this.cbRaggio.SelectedIndex = 3;
                    this.Visibility = Visibility.Visible;
                    this.Refresh();
                }
            }
        }
    }
}
