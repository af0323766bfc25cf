/*
 * A gcBase-derived panel whose only behaviour is loading its markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;

namespace GalneLix
{
	public partial class SpacerGroupPanel : gcBase, IComponentConnector
	{ 
		public SpacerGroupPanel()
		{
			this.InitializeComponent();
		}
	} 
} 
