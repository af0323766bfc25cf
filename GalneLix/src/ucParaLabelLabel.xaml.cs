/*
 * A parameter shown read-only: its caption beside its value in its measure.
 */
namespace GalneLix
{
    public partial class ucParaLabelLabel : ucParaBase
    {
        public ucParaLabelLabel()
        {
            InitializeComponent();
        }

        protected override void BindParameter()
        {
            BindCaption(lbl);
            BindValue(lblValue, System.Windows.Controls.ContentControl.ContentProperty, nameof(Seltefen.Parametro.ValueMeasure), false);
        }
    }
}
