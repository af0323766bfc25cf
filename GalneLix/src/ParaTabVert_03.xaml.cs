/*
 * Code-behind for a UserControl whose constructor only loads its markup, adding no behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// ParaTabVert_03.xaml 的交互逻辑
    /// </summary>
    public partial class ParaTabVert_03 : UserControl
    {
        public ParaTabVert_03()
        {
            this.InitializeComponent();
        }
    }
}
