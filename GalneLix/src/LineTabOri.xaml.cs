/*
 * The commands of the correction line: default line, alignment, erasing the samples, conversion to
 * the map and the map saved before; the constructor does nothing beyond InitializeComponent.
 */
using System.Windows.Controls;

namespace GalneLix;

/// <summary>
/// Logica di interazione per LineTabOri.xaml
/// </summary>
public partial class LineTabOri : UserControl
{
    public LineTabOri()
    {
       this.InitializeComponent();
    }


}
