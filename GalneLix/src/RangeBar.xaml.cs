/*
 * A gcBase-derived control that only calls InitializeComponent to build its markup layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;

namespace GalneLix
{
	public partial class RangeBar : gcBase, IComponentConnector
	{ 
		public RangeBar()
		{
			this.InitializeComponent();
		}
	} 
} 
