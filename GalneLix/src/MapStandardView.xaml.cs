/*
 * Loads the map screen that holds moltiplico and a BorderPanelGroup named barraSotto, and
 * refreshes barraSotto on every visibility change.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix;

/// <summary>
/// Logica di interazione per MapStandardView.xaml
/// </summary>
public partial class MapStandardView : ViewBase
{
	public MapStandardView()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Runs when the view is shown and again when it is hidden, because the new visibility value is
	/// not checked.
	/// </summary>
	private void ViewBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		barraSotto.Refresh();
	}
}
