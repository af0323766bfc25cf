/*
 * A gcBase-derived panel whose only code runs InitializeComponent to load its markup layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;

namespace GalneLix
{
	public partial class BorderedStripPanel : gcBase, IComponentConnector
	{ 
		public BorderedStripPanel()
		{
			this.InitializeComponent();
		}
	} 
} 
