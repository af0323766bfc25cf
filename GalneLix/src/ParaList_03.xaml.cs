/*
 * Code-behind for a parameter-list view that loads its markup and sets StaticInfo.AskForSave to
 * true on construction.
 */
using System.Windows;
using Seltefen.Priv;
using Seltefen;

namespace GalneLix
{
    // -------------------------------------------------------------------------
    /// <summary>
    /// Interaction logic for ParaList_03.xaml
    /// </summary>
    public partial class ParaList_03 : ViewBase
    {
        public ParaList_03()
        {
            this.InitializeComponent();
            // The flag is static, so creating this view sets it for the whole program.
            StaticInfo.AskForSave = true;
        }
    }
}
