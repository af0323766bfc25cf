/*
 * Code-behind for the alternate contribution-map view; its constructor only loads the XAML layout
 * with GrdMain.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix;

/// <summary>
/// Logica di interazione per ContributionMapAltView.xaml
/// </summary>
public partial class ContributionMapAltView : ViewBase
{
	public ContributionMapAltView()
	{
		InitializeComponent();
	}
}
