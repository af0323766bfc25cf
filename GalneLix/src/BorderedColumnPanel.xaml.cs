/*
 * A gcBase-derived panel with no code beyond InitializeComponent, which loads its layout from
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;

namespace GalneLix
{
	public partial class BorderedColumnPanel : gcBase, IComponentConnector
	{ 
		public BorderedColumnPanel()
		{
			this.InitializeComponent();
		}
	} 
} 
