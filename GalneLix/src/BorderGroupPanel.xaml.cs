/*
 * A gcBase-derived control whose constructor only calls InitializeComponent to load its layout
 * from markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;

namespace GalneLix
{
	public partial class BorderGroupPanel : gcBase, IComponentConnector
	{ 
		public BorderGroupPanel()
		{
			this.InitializeComponent();
		}
	} 
} 
