/*
 * Two-tab control that switches the file manager between load and save mode. Each button
 * highlights itself, clears the other and writes the mode to the shared FileManagerSaveMode flag.
 * It then asks the main window to refresh, so the flag must be set before the refresh reads it.
 * Any visibility change, showing or hiding, resets to load mode.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per FileManagerTabVert.xaml
    /// </summary>
    public partial class FileManagerTabVert : UserControl
    {
        public FileManagerTabVert()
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

        private void ucSave_OnBtnClick(object sender, EventArgs e)
        {
            btnLoad.SelectedFunction = false;
            btnSave.SelectedFunction = true;
            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.FileManagerSaveMode = true;
            Dispaccio.Instance.CommonUseIntance.RefreshMainWindow(true);
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // parte messa x il designer
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            // fine parte messa x il designer

            btnLoad.SelectedFunction = true;
            btnSave.SelectedFunction= false;
            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.FileManagerSaveMode = false;
            // Only this refresh swallows exceptions; in the button handlers they propagate.
            try
            {
                Dispaccio.Instance.CommonUseIntance.RefreshMainWindow(true);
            }
            catch { }
        }
    }
}
