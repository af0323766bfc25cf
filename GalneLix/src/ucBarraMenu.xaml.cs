/*
 * The menu bar of the start screens: one button for each screen of the distribution, which opens
 * it with "MENU=#=<function>". The start screen itself and the parts other screens hold (cockpit,
 * round switch) get no button. Captions are the functions' translations.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class ucBarraMenu : UserControl, IRefresh
    {
        private static readonly string[] notScreens = { "Main", "CockPit", "SwitchRound" };

        public ucBarraMenu()
        {
            InitializeComponent();
        }

        private void ucBarraMenu_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this) || buttons.Items.Count > 0)
                return;
            foreach (string function in Dispaccio.Instance.DistributionFunctionList.Select(x => x.CodFunction).Where(x => !notScreens.Contains(x)).Distinct())
            {
                Button b = new Button { Tag = function, Margin = new Thickness(2), Content = Dispaccio.Instance.GetTranslation(function) };
                b.Click += (s, a) => Dispaccio.Instance.CommonUseIntance.ExecuteCommand("MENU=#=" + function);
                buttons.Items.Add(b);
            }
        }

        /// <summary>Captions in the language in use.</summary>
        public void Refresh()
        {
            foreach (Button b in buttons.Items.OfType<Button>())
                b.Content = Dispaccio.Instance.GetTranslation((string)b.Tag);
        }
    }
}
