/*
 * Two-choice confirmation window. The caller sets the message with SetText and the buttons with
 * ButtonsType. ShowDialog then returns true for Yes/OK or Enter, and false for No/Cancel or
 * Escape.
 */
using System;
using System.Windows;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// // richiesta di conferma all'utente;
    /// </summary>
    public partial class RequestToUser : Window
    {
        public RequestToUser()
        {
            InitializeComponent();
            txMessage.Foreground = StaticInfo.DefaultTextColor;
        }

        public void SetText(string tx)
        {
            txMessage.Text = tx;
        }

        /// <summary>
        /// The getter always returns 0. 1 gives Yes/No, 2 gives a lone OK with No collapsed, and
        /// any other value gives OK/Cancel.
        /// </summary>
        public int ButtonsType
        {
            get
            {
                return 0;
            }
            set
            {
                switch (value)
                {
                    case 0:
                        // Vedi sotto
                        break;
                    case 1:
                        btnYES.TradCode = DefLanguage.YES;
                        btnNO.TradCode = DefLanguage.NO;
                        return;
                    case 2:
                        btnYES.TradCode = "btn_ok";
                        btnNO.Visibility = Visibility.Collapsed;
                        return;
                    default:
                        break;
                }
                btnYES.TradCode = "btn_ok";
                btnNO.TradCode = "btn_cancel";
            }
        }

        private void OnBtnClick_YES(object sender, EventArgs e)
        {
            DialogResult = true;
        }

        private void OnBtnClick_NO(object sender, EventArgs e)
        {
            DialogResult = false;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            e.Handled = true;
            // The hotkey is the upper-cased first letter of each caption compared with
            // Key.ToString(): "No" gives "N", which matches Key.N. Every key is marked handled,
            // including unmatched ones.
            string keyYes = (btnYES.Tx.lblTitle.Text.Substring(0, 1)).ToUpper();
            string keyNo = (btnNO.Tx.lblTitle.Text.Substring(0, 1)).ToUpper();
            if (e.Key.ToString() == keyYes || e.Key == System.Windows.Input.Key.Return)
            {
                OnBtnClick_YES(null, null);
            }
            if (e.Key.ToString() == keyNo || e.Key == System.Windows.Input.Key.Escape)
            {
                OnBtnClick_NO(null, null);
            }
        }
    }
}
