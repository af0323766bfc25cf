/*
 * Draws the AUTOTUNEINJECTORSIZE value of the shared view model on a bar by setting margins on its
 * parts. It subscribes to OnChange on first load outside the designer, and value and size changes
 * redraw through Disegna. Disegna scales value units to recRosso pixels, then sets the recVerde,
 * recGiallo and circle margins in that order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;
using Seltefen.Priv;
using System.ComponentModel;

namespace GalneLix
{
	public partial class InjectorSizeGauge : gcBase, IComponentConnector
	{ 
		public InjectorSizeGauge()
		{
			this.InitializeComponent();
		}
		
		public override void gcBase_Loaded(object sender, RoutedEventArgs e)
		{
			// The flag stops repeated Loaded events from subscribing to OnChange more than once.
			if (!this.loaded)
			{
				this.loaded = true;
				if (!DesignerProperties.GetIsInDesignMode(this))
				{
					Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.OnChange += new EventHandler(this.p_OnChange);
					this.Disegna();
					base.Visibility = Visibility.Hidden;
					base.Refresh();
				}
			}
		}

		private void p_OnChange(object sender, EventArgs e)
		{
			this.Disegna();
		}
		
		private void gcBase_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			this.Disegna();
		}

		private void gcBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		}
		
		void Disegna()
		{
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				if (DesignerProperties.GetIsInDesignMode(this) == true) return;

				double range = (Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.ValMax - Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.ValMin);
				// For example, ValMin 0, ValMax 1000 and a recRosso 200 wide give conv 0.2 pixels
				// per unit.
				double conv = this.barra.recRosso.ActualWidth / range;
				Thickness th = barra.recGiallo.Margin;

				// With those numbers, LimMin 200 and LimMax 800 give Left 40 and Right 200 - 160 =
				// 40.
				th.Left = Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.LimMin * conv - (Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.ValMin) * conv;
				th.Right = this.barra.recRosso.ActualWidth - (Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.LimMax * conv - (Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.ValMin) * conv);
				this.barra.recVerde.Margin = th;
				// recGiallo is derived from the recVerde margins just set, so this step must
				// follow them.
				th = barra.recVerde.Margin;
				th.Left = barra.recVerde.Margin.Left - Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.GialMin * conv;
				th.Right = barra.recVerde.Margin.Right - Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.GialMax * conv;
				this.barra.recGiallo.Margin = th;
				double ps = (Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.Val) * conv - (Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.ValMin) * conv;
				// wi is half the marker width; a recVerde height of 26 gives 10.
				int wi = SELTEFENConvert.ToInt32(this.barra.recVerde.ActualHeight - 6.0) / 2;

				// Clamps the marker inside recRosso: with wi 10, a centre of 4 becomes 10.
				if (ps - (wi) < 0)
				{
					ps = (wi);
				}
				if (ps + (wi) > this.barra.recRosso.ActualWidth)
				{
					ps = (this.barra.recRosso.ActualWidth - (wi));
				}


				// Top and bottom margins of 3 match the 6 subtracted for wi, and Right leaves a
				// box exactly 2 × wi wide.
				th.Top = 3;
				th.Bottom = 3;
				th.Left = ps - (wi);
				th.Right = this.barra.recRosso.ActualWidth - th.Left - (wi + wi);

				this.barra.circle.Margin = th;

			}));


		}
	} 
} 
