/*
 * Builds a tabbed map screen whose tabs depend on enabled features. Each time the view becomes
 * visible it sets translated tab headers and shows, hides or disables tabs from MenuBtnManager
 * flags and the firmware's OBD flag, and may move the selection off a hidden tab. Each selection
 * change walks the selected tab's visual children, refreshes every IRefresh control, re-reads the
 * Background and BorderBrush bindings of visible Borders and then calls BindingsSetLoopMessage.
 * The index-to-tab mapping in the selection handler must follow the tab order in the XAML.
 */
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seltefen.Priv;

namespace GalneLix;

/// <summary>
/// Logica di interazione per MapTabbedView.xaml
/// </summary>
public partial class MapTabbedView : ViewBase
{
	public MapTabbedView()
	{
		InitializeComponent();
	}

	private void ViewBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		// Only the transition to visible is handled; hiding the view changes nothing.
		if ((bool)e.NewValue)
		{
			dxMappa.Header = Dispaccio.Instance.GetTranslation("menu_005");
			dxRetta.Header = Dispaccio.Instance.GetTranslation("menu_006");
			dxLineMap.Header = Dispaccio.Instance.GetTranslation("menu_005");
			dxAdatMap.Header = Dispaccio.Instance.GetTranslation("menu_012");
			dxAdatOBD.Header = Dispaccio.Instance.GetTranslation("menu_015");
			dxContrib.Header = Dispaccio.Instance.GetTranslation("txt_093");
			if (Dispaccio.Instance.ViewModelOneInstance.MenuBtnManager.HasFullMap)
			{
				dxMappa.Visibility = Visibility.Visible;
			}
			else
			{
				// When no full map is available, selection moves to index 1 (dxRetta), and any
				// exception from that assignment is swallowed.
				dxMappa.Visibility = Visibility.Collapsed;
				try
				{
					tbCtrl.SelectedIndex = 1;
				}
				catch
				{
				}
			}
			if (Dispaccio.Instance.ViewModelOneInstance.MenuBtnManager.HasLineMap)
			{
				dxRetta.Visibility = Visibility.Visible;
				dxLineMap.Visibility = Visibility.Visible;
			}
			else
			{
				dxRetta.Visibility = Visibility.Collapsed;
				dxLineMap.Visibility = Visibility.Collapsed;
				try
				{
					// Index 0 (dxMappa) when it is shown; when both HasFullMap and HasLineMap are
					// false, index 3 (dxAdatMap), the first tab left visible.
					tbCtrl.SelectedIndex = dxMappa.Visibility == Visibility.Visible ? 0 : 3;
				}
				catch
				{
				}
			}
			// The OBD tab follows the OBD flag of the firmware in use each time the view is shown.
			if (!Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.Hardware.OBD)
			{
				dxAdatOBD.Visibility = Visibility.Collapsed;
			}
			else
			{
				dxAdatOBD.Visibility = Visibility.Visible;
			}
			if (Dispaccio.Instance.ViewModelOneInstance.MenuBtnManager.HasContribMap)
			{
				dxContrib.Visibility = Visibility.Visible;
				// The contribution tab can be visible yet disabled when ContribMapEnabled is
				// false.
				dxContrib.IsEnabled = Dispaccio.Instance.ViewModelOneInstance.MenuBtnManager.ContribMapEnabled;
			}
			else
			{
				dxContrib.Visibility = Visibility.Collapsed;
			}
		}
	}

	private void tbCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		TabItem tabItem;
		// Index 0 to 5 map to dxMappa, dxRetta, dxLineMap, dxAdatMap, dxAdatOBD and dxContrib; any
		// other index, such as -1 with nothing selected, returns without refreshing.
		if (tbCtrl.SelectedIndex == 0)
		{
			tabItem = dxMappa;
		}
		else if (tbCtrl.SelectedIndex == 1)
		{
			tabItem = dxRetta;
		}
		else if (tbCtrl.SelectedIndex == 2)
		{
			tabItem = dxLineMap;
		}
		else if (tbCtrl.SelectedIndex == 3)
		{
			tabItem = dxAdatMap;
		}
		else
		{
			if (tbCtrl.SelectedIndex != 4)
			{
				if (tbCtrl.SelectedIndex != 5)
				{
					return;
				}
				tabItem = dxContrib;
			}
			else
			{
				tabItem = dxAdatOBD;
			}
		}
		if (tabItem == null)
		{
			return;
		}
		ChildControls childControls = new ChildControls();
		foreach (IRefresh item in from x in childControls.GetChildren(tabItem, 30)
			where x is IRefresh
			select x)
		{
			item.Refresh();
		}
		foreach (Border border in from x in childControls.GetChildren(tabItem, 20)
			where x is Border
			select x)
		{
			// Only visible Borders re-read their bindings, and the null-conditional skips Borders
			// whose property has no binding.
			if (border.IsVisible)
			{
				border.GetBindingExpression(Border.BackgroundProperty)?.UpdateTarget();
				border.GetBindingExpression(Border.BorderBrushProperty)?.UpdateTarget();
			}
		}
		// Runs once after all refreshes for every selection of tabs 0 to 5.
		Dispaccio.Instance.CommonUseIntance.BindingsSetLoopMessage();
	}
}
