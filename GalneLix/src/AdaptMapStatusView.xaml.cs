/*
 * Shows the adaptive map status through one drop-down in a framed gcBase group, with no
 * code-behind logic.
 */
using System.Windows;
using System.Windows.Controls;
using Seltefen;
using Seltefen.Common;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per AdaptMapStatusView.xaml
    /// </summary>
    public partial class AdaptMapStatusView : gcBase
    {
        public AdaptMapStatusView()
        {
            this.InitializeComponent();
        }
    }
}
