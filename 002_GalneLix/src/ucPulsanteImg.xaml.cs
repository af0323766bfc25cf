/*
 * A button showing an image; OnBtnClick passes on its click and OnBtnPreviewMouseRightButtonDown
 * its right mouse press.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace GalneLix
{
    public partial class ucPulsanteImg : System.Windows.Controls.UserControl
    {
        public event EventHandler OnBtnClick;
        public event EventHandler OnBtnPreviewMouseRightButtonDown;

        public ucPulsanteImg()
        {
            InitializeComponent();
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            OnBtnClick?.Invoke(this, e);
        }

        private void btn_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            OnBtnPreviewMouseRightButtonDown?.Invoke(this, e);
        }
    }
}
