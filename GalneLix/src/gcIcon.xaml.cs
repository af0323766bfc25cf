/*
 * Builds an empty panel from its markup; adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class gcIcon : gcBase
    {
        public gcIcon()
        {
            InitializeComponent();
        }
    }
}
