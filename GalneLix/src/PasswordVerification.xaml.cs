/*
 * The password of the unit's lock, in two uses. Asked for access (the default), OK hands the typed
 * password to the program's check (FUNC=#=VerPsw), which reads txtPsw, counts down the tries left
 * shown in lblTry, shows lblErr and closes this window when it is done. Setting a new password
 * (IsSettingPsw), the password must be typed twice and be as long as the unit keeps it (8
 * characters); pswToSet holds it when the window closes, null when cancelled.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class PasswordVerification : Window
    {
        /// <summary>Characters of the lock password (PWDBLOCCOECU_P0..P7).</summary>
        private const int PswLength = 8;

        public PasswordVerification()
        {
            InitializeComponent();
        }

        public bool IsSettingPsw { get; set; }

        public string pswToSet { get; set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsSettingPsw)
            {
                lblPsw.TradCode = "txt_psw_new";
                pnlConfirm.Visibility = Visibility.Visible;
                pnlTry.Visibility = Visibility.Collapsed;
            }
            else
            {
                lblTry.lblTitle.Text = Dispaccio.Instance.passwordTry.ToString();
            }
            txtPsw.Focus();
        }

        private void btnOK_OnBtnClick(object sender, EventArgs e)
        {
            if (!IsSettingPsw)
            {
                Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=VerPsw");
                return;
            }
            if (txtPsw.Password.Length == PswLength && txtPsw.Password == txtPswConfirm.Password)
            {
                pswToSet = txtPsw.Password;
                Close();
                return;
            }
            lblErr.Visibility = Visibility.Visible;
            txtPsw.Clear();
            txtPswConfirm.Clear();
        }

        /// <summary>A prompt for access left unanswered denies it.</summary>
        private void btnCancel_OnBtnClick(object sender, EventArgs e)
        {
            if (!IsSettingPsw)
                Dispaccio.Instance.passwordOK = false;
            pswToSet = null;
            Close();
        }

        private void txtPsw_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                btnOK_OnBtnClick(sender, e);
        }
    }
}
