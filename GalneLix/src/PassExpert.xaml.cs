/*
 * Unlocks a higher user level (_toGo): it shows the challenge code (_Cod, also put on the
 * clipboard by the caller) and asks for the answer the maker gives for it. The dialog returns true
 * only when the answer typed is one of the expected ones (_Codv, a '#'-delimited list); a wrong
 * answer is refused and may be typed again, Cancel returns false.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Seltefen;

namespace GalneLix
{
    public partial class PassExpert : Window
    {
        public PassExpert()
        {
            InitializeComponent();
        }

        /// <summary>The challenge shown to the user.</summary>
        public string _Cod { get; set; }

        /// <summary>The answers that unlock the level, '#'-delimited.</summary>
        public string _Codv { get; set; }

        /// <summary>The level the answer unlocks (the caller applies it).</summary>
        public EnumUserLevel _toGo { get; set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtCod.Text = _Cod;
            txtCodv.Focus();
        }

        private void btnOK_OnBtnClick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(_Codv) && _Codv.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries).Contains(txtCodv.Text.Trim(), StringComparer.Ordinal))
            {
                DialogResult = true;
                return;
            }
            lblErr.Visibility = Visibility.Visible;
            txtCodv.Clear();
        }

        private void btnCancel_OnBtnClick(object sender, EventArgs e)
        {
            DialogResult = false;
        }

        private void txtCodv_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                btnOK_OnBtnClick(sender, e);
            else if (e.Key == Key.Escape)
                btnCancel_OnBtnClick(sender, e);
        }
    }
}
