/*
 * The "please wait" window: a text over a progress bar (pb1), which runs without end until its
 * owner binds it to a count. The program shows it while it works and hides or closes it when done;
 * the user cannot close it, except when working without a unit (IsOffline), where nothing of the
 * unit is awaited: then a button hides it.
 */
using System;
using System.Windows;

namespace GalneLix
{
    public partial class MsgUpdate : Window
    {
        public MsgUpdate()
        {
            InitializeComponent();
        }

        public string TextToShow
        {
            get { return txMessage.Text; }
            set { txMessage.Text = value; }
        }

        public bool IsOffline
        {
            get { return btnClose.Visibility == Visibility.Visible; }
            set { btnClose.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>Hidden, not closed: the window is shown again for the next wait.</summary>
        private void btnClose_OnBtnClick(object sender, EventArgs e)
        {
            Hide();
        }
    }
}
