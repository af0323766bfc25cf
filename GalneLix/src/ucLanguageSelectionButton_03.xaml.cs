/*
 * Language choice as a row of buttons, one per language of the distribution; a button sends
 * "LANGUAGE=#=<code>".
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Seltefen.Models;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class ucLanguageSelectionButton_03 : UserControl
    {
        public ucLanguageSelectionButton_03()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can run again when the control re-enters the tree. The Items count check
            // keeps that from adding a second row of buttons.
            if (DesignerProperties.GetIsInDesignMode(this) || lingue.Items.Count > 0)
                return;
            foreach (Dictionar d in Dispaccio.Instance.DictionarList)
            {
                Button b = new Button { Content = d.Name, Margin = new Thickness(2) };
                // Each iteration's d is its own variable, so every button sends the code of the
                // language whose name it shows.
                b.Click += (s, a) => Dispaccio.Instance.CommonUseIntance.ExecuteCommand("LANGUAGE=#=" + d.CodDictionar);
                lingue.Items.Add(b);
            }
        }
    }
}
