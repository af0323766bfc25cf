/*
 * Code-behind for the contribution-map detail view; its constructor only loads its XAML layout,
 * which holds the contribution map editor.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix;

/// <summary>
/// Logica di interazione per ContributionMapDetailView.xaml
/// </summary>
public partial class ContributionMapDetailView : ViewBase
{
	public ContributionMapDetailView()
	{
		InitializeComponent();
	}
}
