/*
 * Builds a framed group, and its constructor only loads the markup that places the btnDel text
 * button inside the border.
 */
using System.Windows;
using System.Windows.Controls;
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per DeleteButtonPanel69.xaml
    /// </summary>
    public partial class DeleteButtonPanel69 : gcBase
    {
        public DeleteButtonPanel69()
        {
            InitializeComponent();
        }
    }
}
