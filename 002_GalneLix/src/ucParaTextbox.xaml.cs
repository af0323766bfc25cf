/*
 * A parameter typed in a text box, without caption. The typed text is taken when Enter is pressed,
 * or when SimulaEnter does the same for a button that confirms the panel.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace GalneLix
{
    public partial class ucParaTextbox : UserControl
    {
        public ucParaTextbox()
        {
            InitializeComponent();
        }

        public void SimulaEnter()
        {
            txt.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                SimulaEnter();
        }
    }
}
