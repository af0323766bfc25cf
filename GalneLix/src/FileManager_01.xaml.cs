/*
 * The file manager. In load mode it lists the recordings of the logger folder, newest first; the
 * one chosen (or, with none chosen, one picked in a dialog) is loaded with the unit's configuration
 * it holds (FUNC=#=FileManagerLoad). In save mode it saves the unit's configuration to a file
 * (FUNC=#=FileManagerSave). The mode is ApplicationStatus.FileManagerSaveMode, set by its tabs, the
 * start screen and the closing of the program; each refresh shows the panel of the mode. The tabs
 * go back to load mode whenever the screen shows, so a save asked before it showed selects the save
 * tab again.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using Seltefen;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for FileManager_01.xaml
    /// </summary>
    public partial class FileManager_01 : ViewBase
    {
        public FileManager_01()
        {
            InitializeComponent();
            IsVisibleChanged += FileManager_01_IsVisibleChanged;
        }

        public override void Refresh()
        {
            base.Refresh();
            bool save = Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.FileManagerSaveMode;
            pnlSave.Visibility = save ? Visibility.Visible : Visibility.Collapsed;
            pnlLoad.Visibility = save ? Visibility.Collapsed : Visibility.Visible;
            DirectoryInfo folder = new DirectoryInfo(Dispaccio.Instance.Folders.FolderLogger);
            lstRecordings.ItemsSource = folder.Exists ? folder.GetFiles("*" + SELTEFENFileExtension.LoggerExt).OrderByDescending(x => x.LastWriteTime).Select(x => x.Name).ToList() : null;
        }

        /// <summary>Raised for this screen before its tabs, which then go back to load mode.</summary>
        private void FileManager_01_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible && Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.FileManagerSaveMode)
            {
                Dispatcher.BeginInvoke(new Action(() => tabs.ucSave_OnBtnClick(tabs.btnSave, EventArgs.Empty)));
            }
        }

        private void Load_Click(object sender, RoutedEventArgs e)
        {
            Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=FileManagerLoad" + (lstRecordings.SelectedItem == null ? string.Empty : "#" + lstRecordings.SelectedItem));
        }
    }
}
