/*
 * Code-behind for the simple map view; its constructor only loads a layout holding an empty
 * GrdMain.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix;

/// <summary>
/// Logica di interazione per MapSimpleView.xaml
/// </summary>
public partial class MapSimpleView : ViewBase
{
	public MapSimpleView()
	{
		InitializeComponent();
	}
}
