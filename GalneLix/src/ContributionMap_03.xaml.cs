/*
 * Contribution map view built on ViewBase; its XAML holds an empty grid, and the code adds
 * nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for ContributionMap_03.xaml
    /// </summary>
    public partial class ContributionMap_03 : ViewBase
    {
        public ContributionMap_03()
        {
            InitializeComponent();
        }

    }
}
