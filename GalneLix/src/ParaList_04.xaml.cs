/*
 * Code-behind for a ViewBase screen whose construction just loads its markup.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for ParaList_04.xaml
    /// </summary>
    public partial class ParaList_04 : ViewBase
    {
        public ParaList_04()
        {
            this.InitializeComponent();
        }
    }
}
