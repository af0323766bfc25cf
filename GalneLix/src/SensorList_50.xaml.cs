/*
 * Code-behind for a ViewBase screen whose construction just loads its markup.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for SensorList_50.xaml
    /// </summary>
    public partial class SensorList_50 : ViewBase
    {
        public SensorList_50()
        {
            this.InitializeComponent();
        }
    }
}
