/*
 * Consists of an empty MainBorder border only; the class adds no members beyond its constructor.
 */
using Seltefen;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderLayerGroupView.xaml
    /// </summary>
    public partial class BorderLayerGroupView : gcBase
    {

        public BorderLayerGroupView()
        {
            InitializeComponent();            
        }

    }
}
