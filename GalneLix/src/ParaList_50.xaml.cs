/*
 * Code-behind for a ViewBase screen whose construction just loads its markup.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for ParaList_50.xaml
    /// </summary>
    public partial class ParaList_50 : ViewBase
    {
        public ParaList_50()
        {
            this.InitializeComponent();
        }

    }
}
