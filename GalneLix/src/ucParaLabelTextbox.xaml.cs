/*
 * A parameter typed in a text box beside its caption. The box shows the parameter's value; the
 * typed text is written to the parameter when Enter is pressed, or when SimulaEnter does the same
 * for a button that confirms the panel.
 */
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace GalneLix
{
    public partial class ucParaLabelTextbox : ucParaBase
    {
        public ucParaLabelTextbox()
        {
            InitializeComponent();
        }

        protected override void BindParameter()
        {
            BindCaption(lbl);
            BindValue(txt, TextBox.TextProperty, nameof(Seltefen.Parametro.Value), true, UpdateSourceTrigger.Explicit);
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
