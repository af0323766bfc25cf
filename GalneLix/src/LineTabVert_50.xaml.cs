/*
 * Builds an empty user control; there is no logic here beyond loading its markup.
 */
using System.Windows.Controls;

namespace GalneLix;

/// <summary>
/// Logica di interazione per LineTabVert_50.xaml
/// </summary>
public partial class LineTabVert_50 : UserControl
{
    public LineTabVert_50()
    {
        InitializeComponent();
    }


}
