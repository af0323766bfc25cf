/*
 * A gcBase-derived panel that only calls InitializeComponent, so its content is defined in markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;

namespace GalneLix
{
	public partial class BorderedCardPanel : gcBase, IComponentConnector
	{ 
		public BorderedCardPanel()
		{
			this.InitializeComponent();
		}
	} 
} 
