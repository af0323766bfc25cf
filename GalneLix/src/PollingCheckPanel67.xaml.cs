/*
 * Builds a framed group, and its constructor only loads the markup that places the polling
 * label-and-checkbox control inside the border.
 */
using System.Windows;
using System.Windows.Controls;
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per PollingCheckPanel67.xaml
    /// </summary>
    public partial class PollingCheckPanel67 : gcBase
    {
        public PollingCheckPanel67()
        {
            InitializeComponent();
        }
    }
}
