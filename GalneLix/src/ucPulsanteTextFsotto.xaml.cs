/*
 * A tab-like button with a caption (TradCode): SelectedFunction marks it as the function in use
 * (it shows pressed). A click passes on through OnBtnClick; the owner decides which button is
 * selected.
 */
using System;
using System.Windows;

namespace GalneLix
{
    public partial class ucPulsanteTextFsotto : System.Windows.Controls.UserControl
    {
        private bool selectedFunction;

        public event EventHandler OnBtnClick;

        public ucPulsanteTextFsotto()
        {
            InitializeComponent();
        }

        public bool SelectedFunction
        {
            get { return selectedFunction; }
            set
            {
                selectedFunction = value;
                btn.IsChecked = value;
            }
        }

        /// <summary>The caption, by translation code.</summary>
        public string TradCode
        {
            get { return lbl.TradCode; }
            set { lbl.TradCode = value; }
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            // The toggle shows the selection the owner sets, not the click.
            btn.IsChecked = selectedFunction;
            OnBtnClick?.Invoke(this, e);
        }
    }
}
