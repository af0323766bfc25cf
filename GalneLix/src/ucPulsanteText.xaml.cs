/*
 * A button with a caption. Tx is the caption's label (a dependency property, so markup can give
 * it from a resource), shown as the button's content; TradCode sets the caption by translation
 * code, and Refresh shows it again in the language in use. OnBtnClick, OnBtnPreviewMouseDown and
 * OnBtnPreviewMouseUp pass on the button's click, mouse press and release; Command and
 * CommandParameter are handed to the button.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace GalneLix
{
    public partial class ucPulsanteText : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty TxProperty =
            DependencyProperty.Register("Tx", typeof(ucLabel), typeof(ucPulsanteText), new PropertyMetadata((d, e) => ((ucPulsanteText)d).btn.Content = e.NewValue));
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ucPulsanteText));
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(ucPulsanteText));

        public event EventHandler OnBtnClick;
        public event EventHandler OnBtnPreviewMouseDown;
        public event EventHandler OnBtnPreviewMouseUp;

        public ucPulsanteText()
        {
            InitializeComponent();
            Tx = lbl;
        }

        public ucLabel Tx
        {
            get { return (ucLabel)GetValue(TxProperty); }
            set { SetValue(TxProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public string TradCode
        {
            get { return Tx.TradCode; }
            set { Tx.TradCode = value; }
        }

        public void Refresh()
        {
            Tx.Refresh();
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            OnBtnClick?.Invoke(this, e);
        }

        private void btn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            OnBtnPreviewMouseDown?.Invoke(this, e);
        }

        private void btn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            OnBtnPreviewMouseUp?.Invoke(this, e);
        }
    }
}
