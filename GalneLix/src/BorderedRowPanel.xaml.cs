/*
 * A gcBase-derived panel whose constructor only runs InitializeComponent to build its markup
 * layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;

namespace GalneLix
{
	public partial class BorderedRowPanel : gcBase, IComponentConnector
	{ 
		public BorderedRowPanel()
		{
			this.InitializeComponent();
		}
	} 
} 
