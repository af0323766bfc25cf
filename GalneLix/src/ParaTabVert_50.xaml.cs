/*
 * Code-behind for a UserControl whose constructor only loads its markup, adding no behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// ParaTabVert_50.xaml 的交互逻辑
    /// </summary>
    public partial class ParaTabVert_50 : UserControl
    {
        public ParaTabVert_50()
        {
            this.InitializeComponent();
        }
    }
}
