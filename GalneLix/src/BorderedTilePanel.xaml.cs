/*
 * A gcBase-derived panel with no logic; InitializeComponent loads its entire layout from markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;

namespace GalneLix
{
	public partial class BorderedTilePanel : gcBase, IComponentConnector
	{ 
		public BorderedTilePanel()
		{
			this.InitializeComponent();
		}
	} 
} 
