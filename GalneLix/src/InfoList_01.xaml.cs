/*
 * The installer data and the counters of the unit. Where the distribution offers the demo, a
 * firmware can be picked to run the program on its demo data (DEMO=#=<firmware>).
 */
using System;
using System.Windows;
using Seltefen.Priv;

namespace GalneLix;

/// <summary>
/// Logica di interazione per InfoList_01.xaml
/// </summary>
public partial class InfoList_01 : ViewBase
{
    public InfoList_01()
    {
        InitializeComponent();
        pnlDemo.Visibility = Dispaccio.Instance.DistributionInUse.ShowDemoSelection ? Visibility.Visible : Visibility.Collapsed;
        cmbDemo.ItemsSource = Dispaccio.Instance.FirmwarerList;
        cmbDemo.SelectedIndex = 0;
    }

    private void btnDemo_OnBtnClick(object sender, EventArgs e)
    {
        if (cmbDemo.SelectedValue != null)
            Dispaccio.Instance.CommonUseIntance.ExecuteCommand("DEMO=#=" + cmbDemo.SelectedValue);
    }
}
