/*
 * A gcBase-derived panel whose constructor only runs InitializeComponent to load its
 * markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;

namespace GalneLix
{
	public partial class DropDownGroupPanel : gcBase, IComponentConnector
	{ 
		public DropDownGroupPanel()
		{
			this.InitializeComponent();
		}
	} 
} 
