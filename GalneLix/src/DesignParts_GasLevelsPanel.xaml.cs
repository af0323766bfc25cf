/*
 * Within a panel whose own visibility comes from gcBase, shows the reset, min and max buttons and
 * the levels view to super-experts and above. Lower levels see them only while
 * TIPOSENSLEVEL_EX.LevelsVisibility is set. This code never hides btnShow, which toggles that
 * flag.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GasLevelsPanel.xaml
    /// </summary>
    public partial class GasLevelsPanel : gcBase
    {
        /// <summary>
        /// Subscribes to OnChange of the shared TIPOSENSLEVEL_EX, so any change to that parameter
        /// re-applies the rule.
        /// </summary>
        public GasLevelsPanel()
        {
            InitializeComponent();
            Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.TIPOSENSLEVEL_EX.OnChange += TIPOSENSLEVEL_EX_OnChange;
        }

        private void TIPOSENSLEVEL_EX_OnChange(object sender, EventArgs e)
        {
            this.VerifyUserLevel();
        }

        protected override void VerifyUserLevel()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The base check first decides the whole panel's visibility and border; the lines
                // below set only the four child controls.
                base.VerifyUserLevel();
                Visibility vis = Visibility.Visible;

                // The comparison uses enum order, so every level at or above super-expert sees the
                // controls whatever the flag says.
                if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel >= Seltefen.EnumUserLevel.USER_LEVEL_SUPER_EXPERT)
                {
                    vis = Visibility.Visible;
                }
                else
                {
                    if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.TIPOSENSLEVEL_EX.LevelsVisibility)
                    {
                        vis = Visibility.Visible;
                    }
                    else
                    {
                        vis = Visibility.Hidden;
                    }
                }
                btnReset.Visibility = vis;
                btnMax.Visibility = vis;
                btnMin.Visibility = vis;
                levels.Visibility = vis;
            }));
        }

        private void OnBtnShowClick(object sender, EventArgs e)
        {
            // Flips the flag on the shared view model, then re-applies visibility directly.
            Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.TIPOSENSLEVEL_EX.LevelsVisibility = !Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.TIPOSENSLEVEL_EX.LevelsVisibility;
            this.VerifyUserLevel();
        }
    }
}
