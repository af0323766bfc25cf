/*
 * Loads the map screen that holds moltiplico and a CarburationContribGroupView named barraSotto,
 * refreshing it whenever visibility changes.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix;

/// <summary>
/// Logica di interazione per MapCompactView.xaml
/// </summary>
public partial class MapCompactView : ViewBase
{
	public MapCompactView()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Refresh is called both on show and on hide, since the handler ignores e.NewValue.
	/// </summary>
	private void ViewBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		barraSotto.Refresh();
	}
}
