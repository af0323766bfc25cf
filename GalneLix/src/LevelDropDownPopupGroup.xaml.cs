/*
 * Frames one ucParaLabelDropDown field and, on a button click, replaces any open
 * VentanaEmergente_01 window with a fresh one centred on StaticInfo.MainWin.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per LevelDropDownPopupGroup.xaml
    /// </summary>
    public partial class LevelDropDownPopupGroup : gcBase
    {
        public LevelDropDownPopupGroup()
        {
            InitializeComponent();
        }
        private void ucPulsanteText_OnBtnClick(object sender, EventArgs e)
        {

            VentanaEmergente_01 VE = null;
            // The check compares exact runtime types, so subclasses of VentanaEmergente_01 are
            // left open; closing every match leaves at most one such popup afterwards.
            foreach (Window w in Application.Current.Windows)
            {
                if (w.GetType() == typeof(VentanaEmergente_01))
                {
                    VE = (VentanaEmergente_01) w;
                    VE.Close();
                }
            }
            VE = new VentanaEmergente_01();
            // Any exception while setting the owner or showing is swallowed, so a failed open
            // leaves no popup and reports nothing.
            try
            {
                VE.Owner = StaticInfo.MainWin;
                VE.Topmost = true;
                VE.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                VE.Title = string.Empty;
                VE.Show();
            }
            catch { }

        }

    }
}
