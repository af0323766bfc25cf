/*
 * Loads the map screen that holds moltiplico and a BottomBarLarge named barraSotto, and refreshes
 * barraSotto on every visibility change.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix;

/// <summary>
/// Logica di interazione per MapBottomBarView.xaml
/// </summary>
public partial class MapBottomBarView : ViewBase
{
	public MapBottomBarView()
	{
		InitializeComponent();
	}

	/// <summary>
	/// IsVisibleChanged fires on both showing and hiding, so barraSotto.Refresh runs in both cases.
	/// </summary>
	private void ViewBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		barraSotto.Refresh();
	}
}
