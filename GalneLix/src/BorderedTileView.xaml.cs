/*
 * A gcBase-derived view whose constructor only calls InitializeComponent to build it from markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;

namespace GalneLix
{
	public partial class BorderedTileView : gcBase, IComponentConnector
	{ 
		public BorderedTileView()
		{
			this.InitializeComponent();
		}
	} 
} 
