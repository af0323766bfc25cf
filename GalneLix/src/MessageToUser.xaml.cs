/*
 * A message to the user in a window of its own, shown over the program without stopping it. The
 * text and whether the user may close it are set before it shows (or again while it shows,
 * followed by Window_Loaded); without the close button it closes only when the program closes it
 * (AlertMSGClose).
 */
using System;
using System.Windows;

namespace GalneLix
{
    public partial class MessageToUser : Window
    {
        public MessageToUser()
        {
            InitializeComponent();
        }

        public string TextToShow { get; set; }

        public bool CloseButtonVisible { get; set; }

        /// <summary>Working without a unit, no operation of the unit can end the message, so the user may close it.</summary>
        public bool IsOffline { get; set; }

        public void SetText(string text)
        {
            TextToShow = text;
        }

        public void SetCloseButtonShow(bool show)
        {
            CloseButtonVisible = show;
        }

        /// <summary>Shows the text and the close button as they are set now.</summary>
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txMessage.Text = TextToShow;
            btnClose.Visibility = CloseButtonVisible || IsOffline ? Visibility.Visible : Visibility.Collapsed;
        }

        private void btnClose_OnBtnClick(object sender, EventArgs e)
        {
            Close();
        }
    }
}
