/*
 * A gcBase-derived control with no code beyond InitializeComponent, which builds it from markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;

namespace GalneLix
{
	public partial class PlaceholderGroupPanel : gcBase, IComponentConnector
	{ 
		public PlaceholderGroupPanel()
		{
			this.InitializeComponent();
		}
	} 
} 
