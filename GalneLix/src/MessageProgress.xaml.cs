/*
 * A long operation's progress: a text and a bar from 0 to ProgressBarMax. The operation updates
 * text, bar and close button as it goes (MessageProgressUpdate); the user can close the window
 * only once the operation shows the close button.
 */
using System;
using System.Windows;

namespace GalneLix
{
    public partial class MessageProgress : Window
    {
        public MessageProgress()
        {
            InitializeComponent();
        }

        public string TextToShow
        {
            get { return txMessage.Text; }
            set { txMessage.Text = value; }
        }

        public bool CloseButtonVisible
        {
            get { return btnClose.Visibility == Visibility.Visible; }
            set { btnClose.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public int ProgressBarMax
        {
            get { return (int)pb1.Maximum; }
            set { pb1.Maximum = value; }
        }

        public int ProgerssBarValue
        {
            get { return (int)pb1.Value; }
            set { pb1.Value = value; }
        }

        private void btnClose_OnBtnClick(object sender, EventArgs e)
        {
            Close();
        }
    }
}
