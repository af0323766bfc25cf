/*
 * The palette of the switch's LED colours for users below the expert level: a button for each
 * colour offered, the previous colour beside the one picked, OK to take it (SelectedColor). The
 * colours are those the switch shows well, in its 4-bit components.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalneLix.Extensions;

namespace GalneLix
{
    public partial class ColorPicker : Window
    {
        public ColorPicker(IEnumerable<GiottoColor> colors, GiottoColor selected, GiottoColor previous)
        {
            InitializeComponent();
            foreach (GiottoColor c in colors)
            {
                Button b = new Button { Width = 40, Height = 30, Margin = new Thickness(2), ToolTip = c.Name, Tag = c, Background = new SolidColorBrush(c.Color) };
                b.Click += (s, e) => Select((GiottoColor)((Button)s).Tag);
                palette.Items.Add(b);
            }
            recPrevious.Fill = new SolidColorBrush(previous.Color);
            Select(selected);
        }

        public static IEnumerable<GiottoColor> DefaultColors { get; set; } = new List<GiottoColor>
        {
            GiottoColor.InstantiateFromColor(Colors.Red).SetName("Red"),
            GiottoColor.InstantiateFromRGB(255, 119, 0).SetName("Orange"),
            GiottoColor.InstantiateFromColor(Colors.Yellow).SetName("Yellow"),
            GiottoColor.InstantiateFromColor(Colors.Lime).SetName("Green"),
            GiottoColor.InstantiateFromColor(Colors.Cyan).SetName("Cyan"),
            GiottoColor.InstantiateFromColor(Colors.Blue).SetName("Blue"),
            GiottoColor.InstantiateFromColor(Colors.Magenta).SetName("Magenta"),
            GiottoColor.InstantiateFromColor(Colors.White).SetName("White"),
        };

        public GiottoColor SelectedColor { get; set; }

        private void Select(GiottoColor color)
        {
            SelectedColor = color;
            recSelected.Fill = new SolidColorBrush(color.Color);
        }

        private void btnOK_OnBtnClick(object sender, EventArgs e)
        {
            DialogResult = true;
        }

        private void btnCancel_OnBtnClick(object sender, EventArgs e)
        {
            DialogResult = false;
        }
    }
}
