/*
 * Lets the user pick a PDF help manual and opens it with the system's default handler. All of this
 * happens in the constructor, and the window closes itself before it is shown.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for DocList_01.xaml
    /// </summary>
    public partial class DocList_01 : Window
    {
        public DocList_01()
        {
            InitializeComponent();

            var ofd = new Microsoft.Win32.OpenFileDialog();
            // Starts in the Help folder under the application directory when that folder exists,
            // otherwise in the application directory.
            if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Help\\"))
                ofd.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory + "Help\\";
            else
                ofd.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;

            ofd.Filter = "Help|*.pdf";
            if (ofd.ShowDialog() == true)
            {
                System.Diagnostics.Process.Start(ofd.FileName);
            }
            // The main window's cursor is reset whether or not a file was chosen.
            StaticInfo.MainWin.Cursor = Cursors.Arrow;
            this.Close();
        }
    }
}
