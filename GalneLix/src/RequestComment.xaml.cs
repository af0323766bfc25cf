/*
 * Asks for the comment of a new scope marker. Comment is the text as typed when the window
 * closes, empty when nothing was typed; Enter or OK close it.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace GalneLix
{
    public partial class RequestComment : Window
    {
        public RequestComment()
        {
            InitializeComponent();
        }

        public string Comment
        {
            get { return txtComment.Text; }
            set { txtComment.Text = value; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtComment.Focus();
        }

        private void btnOK_OnBtnClick(object sender, EventArgs e)
        {
            DialogResult = true;
        }

        private void txtComment_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                DialogResult = true;
        }
    }
}
