using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix;

/// <summary>
/// Logica di interazione per MapBasicView.xaml
/// </summary>
public partial class MapBasicView : ViewBase
{
	public MapBasicView()
	{
		InitializeComponent();
	}
}
