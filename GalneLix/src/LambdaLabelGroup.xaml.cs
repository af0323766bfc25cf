/*
 * Frames one ucParaLabelLabel field, lambda2, inside a Border; there is no code beyond loading the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per LambdaLabelGroup.xaml
    /// </summary>
    public partial class LambdaLabelGroup : gcBase
    {
        public LambdaLabelGroup()
        {
            InitializeComponent();
        }
    }
}
