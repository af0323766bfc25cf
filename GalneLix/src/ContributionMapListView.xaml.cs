/*
 * Code-behind for the contribution-map list view; its constructor only loads the XAML markup.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix;

/// <summary>
/// Logica di interazione per ContributionMapListView.xaml
/// </summary>
public partial class ContributionMapListView : ViewBase
{
	public ContributionMapListView()
	{
		InitializeComponent();
	}
}
