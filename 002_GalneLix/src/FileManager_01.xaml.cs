/*
 * ViewBase view whose code-behind only loads its XAML, with no other logic.
 */
using System.Windows.Controls;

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
        }
    }
}
