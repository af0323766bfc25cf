/*
 * A gcBase-derived panel with no logic of its own; InitializeComponent builds it from markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;

namespace GalneLix
{
	public partial class ParaLabelGroupPanel : gcBase, IComponentConnector
	{ 
		public ParaLabelGroupPanel()
		{
			this.InitializeComponent();
		}
	} 
} 
