/*
 * Language choice as a drop-down of the distribution's languages, showing the one in use; picking
 * another sends "LANGUAGE=#=<code>".
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Seltefen.Models;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class ucLanguageSelectionButton_02 : UserControl
    {
        public ucLanguageSelectionButton_02()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting SelectedItem after ItemsSource raises cmbLingue_SelectionChanged. It sends
        /// nothing then, because the item picked is the dictionary already in use. The designer
        /// skips all of this.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            cmbLingue.ItemsSource = Dispaccio.Instance.DictionarList;
            cmbLingue.SelectedItem = Dispaccio.Instance.DictionarInUse;
        }

        private void cmbLingue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The check against DictionarInUse keeps the selection set in Loaded from resending
            // the language in use. An empty or non-Dictionar selection also sends nothing.
            if (cmbLingue.SelectedItem is Dictionar d && d != Dispaccio.Instance.DictionarInUse)
                Dispaccio.Instance.CommonUseIntance.ExecuteCommand("LANGUAGE=#=" + d.CodDictionar);
        }
    }
}
