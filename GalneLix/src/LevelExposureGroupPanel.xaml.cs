/*
 * A gcBase-derived panel whose constructor only runs InitializeComponent, so all its content comes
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
	public partial class LevelExposureGroupPanel : gcBase, IComponentConnector
	{ 
		public LevelExposureGroupPanel()
		{
			this.InitializeComponent();
		}
	} 
} 
