/*
 * Three-way confirmation window that leaves the choice in Result after it closes: 1 for Yes, 2 for
 * No, 0 for Cancel or Escape.
 */
using System;
using System.Windows;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// // richiesta di conferma all'utente;
    /// </summary>
    public partial class RequestToUserCancel : Window
    {
        public RequestToUserCancel()
        {
            InitializeComponent();
            // 0 means cancel, so closing the window any other way also reports cancel.
            Result = 0;
            txMessage.Foreground = StaticInfo.DefaultTextColor;
        }

        public int Result { get; set; }

        /// <summary>
        /// Also sets the Yes/No captions, not just the message text.
        /// </summary>
        public void SetText(string tx)
        {
            txMessage.Text = tx;
            btnYES.TradCode = DefLanguage.YES;
            btnNO.TradCode = DefLanguage.NO;
        }

        private void OnBtnClick_YES(object sender, EventArgs e)
        {
            Result = 1;
            Close();
        }

        private void OnBtnClick_NO(object sender, EventArgs e)
        {
            Result = 2;
            Close();
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // All keys are swallowed; only Escape acts, as Cancel.
            e.Handled = true;
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                OnBtnClick_Cancel(null, null);
            }
        }

        private void OnBtnClick_Cancel(object sender, EventArgs e)
        {
            Result = 0;
            Close();
        }


    }
}
