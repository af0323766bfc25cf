/*
 * Code-behind for the line-map list view; its constructor only loads the XAML layout.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix;

/// <summary>
/// Logica di interazione per LineMapListView.xaml
/// </summary>
public partial class LineMapListView : ViewBase
{
	public LineMapListView()
	{
		InitializeComponent();
	}
}
