/*
 * A gcBase-derived panel whose constructor only calls InitializeComponent to load its
 * markup-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;

namespace GalneLix
{
	public partial class BorderedSlotPanel : gcBase, IComponentConnector
	{ 
		public BorderedSlotPanel()
		{
			this.InitializeComponent();
		}
	} 
} 
