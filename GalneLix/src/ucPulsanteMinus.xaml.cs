/*
 * A "−" button; OnBtnClick passes on its click.
 */
using System;
using System.Windows;

namespace GalneLix
{
    public partial class ucPulsanteMinus : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Raised on each click of the inner button, with this control as sender and the button's
        /// routed arguments as plain EventArgs.
        /// </summary>
        public event EventHandler OnBtnClick;

        public ucPulsanteMinus()
        {
            InitializeComponent();
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            OnBtnClick?.Invoke(this, e);
        }
    }
}
