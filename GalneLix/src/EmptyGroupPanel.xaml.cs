/*
 * A gcBase-derived control that only calls InitializeComponent to build its markup-defined layout
 * on construction.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;

namespace GalneLix
{
	public partial class EmptyGroupPanel : gcBase, IComponentConnector
	{
		public EmptyGroupPanel()
		{
			this.InitializeComponent();
		} 
	} 
} 
