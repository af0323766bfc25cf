/*
 * An on/off parameter: the check box on the left of its caption; ticking the box writes the
 * parameter. OnChecked and OnUnChecked pass on the box's changes.
 */
using System;
using System.Windows;

namespace GalneLix
{
    public partial class ucParaLabelCheckSx : ucParaBase
    {
        public event EventHandler OnChecked;
        public event EventHandler OnUnChecked;

        public ucParaLabelCheckSx()
        {
            InitializeComponent();
        }

        protected override void BindParameter()
        {
            BindCaption(lbl);
            BindValue(chk, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, nameof(Seltefen.Parametro.ValueBool), true);
        }

        private void chk_Checked(object sender, RoutedEventArgs e)
        {
            OnChecked?.Invoke(this, e);
        }

        private void chk_Unchecked(object sender, RoutedEventArgs e)
        {
            OnUnChecked?.Invoke(this, e);
        }
    }
}
