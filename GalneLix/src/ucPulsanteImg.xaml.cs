/*
 * A button showing an image; OnBtnClick passes on its click, OnBtnPreviewMouseRightButtonDown
 * its right mouse press, OnBtnPreviewMouseDown and OnBtnPreviewMouseUp any mouse press and release.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace GalneLix
{
    public partial class ucPulsanteImg : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Each event is raised with this control as sender, not the inner button, and with the
        /// button's routed arguments passed on as plain EventArgs.
        /// </summary>
        public event EventHandler OnBtnClick;
        public event EventHandler OnBtnPreviewMouseRightButtonDown;
        public event EventHandler OnBtnPreviewMouseDown;
        public event EventHandler OnBtnPreviewMouseUp;

        public ucPulsanteImg()
        {
            InitializeComponent();
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            OnBtnClick?.Invoke(this, e);
        }

        /// <summary>
        /// Preview events tunnel down from the root, so subscribers hear a right press before the
        /// inner button itself handles it.
        /// </summary>
        private void btn_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            OnBtnPreviewMouseRightButtonDown?.Invoke(this, e);
        }

        private void btn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            OnBtnPreviewMouseDown?.Invoke(this, e);
        }

        /// <summary>
        /// This is the release counterpart of the press handler above, so a subscriber can pair the
        /// two to act while the button is held.
        /// </summary>
        private void btn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            OnBtnPreviewMouseUp?.Invoke(this, e);
        }
    }
}
