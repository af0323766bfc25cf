/*
 * Loads an empty user control; the constructor does nothing beyond InitializeComponent.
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
