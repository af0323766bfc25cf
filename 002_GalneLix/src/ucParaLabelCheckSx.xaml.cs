/*
 * An on/off parameter: the check box on the left of its caption. OnChecked and OnUnChecked pass
 * on the box's changes; Refresh shows the caption again in the language in use.
 */
using System;
using System.Windows;

namespace GalneLix
{
    public partial class ucParaLabelCheckSx : System.Windows.Controls.UserControl
    {
        public event EventHandler OnChecked;
        public event EventHandler OnUnChecked;

        public ucParaLabelCheckSx()
        {
            InitializeComponent();
        }

        public void Refresh()
        {
            lbl.Refresh();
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
