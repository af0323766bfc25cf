/*
 * Toggles the file manager between load and save mode. Each button marks itself selected, clears
 * the other, writes the shared FileManagerSaveMode flag and then calls RefreshMainWindow. Any
 * visibility change, hiding as well as showing, resets it to load mode.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per FileManagerTabOri.xaml
    /// </summary>
  public partial class FileManagerTabOri : UserControl
  {
    public FileManagerTabOri()
    {
      InitializeComponent();
    }

    private void ucLoad_OnBtnClick(object sender, EventArgs e)
    {
      btnLoad.SelectedFunction = true;
      btnSave.SelectedFunction = false;
      Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.FileManagerSaveMode = false;
      Dispaccio.Instance.CommonUseIntance.RefreshMainWindow(true);
    }

    internal void ucSave_OnBtnClick(object sender, EventArgs e)
    {
      btnLoad.SelectedFunction = false;
      btnSave.SelectedFunction = true;
      Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.FileManagerSaveMode = true;
      Dispaccio.Instance.CommonUseIntance.RefreshMainWindow(true);
    }

    private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // In the designer, no button or Dispaccio state is touched.
      if (DesignerProperties.GetIsInDesignMode(this)) { return; }
      btnLoad.SelectedFunction = true;
      btnSave.SelectedFunction = false;
      Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.FileManagerSaveMode = false;
      // Exceptions from the refresh are swallowed here only, so the buttons and flag stay in load
      // mode even if RefreshMainWindow throws.
      try {
        Dispaccio.Instance.CommonUseIntance.RefreshMainWindow(true);
      } catch { }
    }
  }
}
