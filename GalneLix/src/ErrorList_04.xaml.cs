/*
 * Error list view on ViewBase whose XAML holds only an ErrorDetail group view; no code logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for ErrorList_04.xaml
    /// </summary>
    public partial class ErrorList_04 : ViewBase
    {
        public ErrorList_04()
        {
            InitializeComponent();
        }
    }
}
