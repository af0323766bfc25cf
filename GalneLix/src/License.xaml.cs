/*
 * Shown instead of the program when this PC has no valid licence (VerifyLicense): it tells the
 * user so, with the date of an expired licence, and shows this PC's code, which the maker needs to
 * issue a licence for it. It offers nothing else: closing it ends the program, whose main window
 * stays hidden. A licence is given to the program as the code in the environment variable that
 * VerifyLicense reads, at the next start.
 */
using System;
using System.Windows;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class License : Window
    {
        public License()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = Dispaccio.Instance.DistributionInUse.Name;
            txtPCCode.Text = Dispaccio.Instance.UID_PC;
            // VerifyLicense leaves the date at MinValue unless it decoded a licence of this PC.
            if (Dispaccio.Instance.LicenseExpireDate != DateTime.MinValue)
            {
                lblExpired.Visibility = Visibility.Visible;
                txtExpired.Visibility = Visibility.Visible;
                txtExpired.Text = Dispaccio.Instance.LicenseExpireDate.ToShortDateString();
            }
        }

        private void btnCopy_OnBtnClick(object sender, EventArgs e)
        {
            Clipboard.SetText(txtPCCode.Text);
        }

        private void btnClose_OnBtnClick(object sender, EventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }
    }
}
