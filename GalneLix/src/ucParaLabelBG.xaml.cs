/*
 * A parameter shown read-only on a coloured background (the control's Background): its caption
 * and its value in its measure.
 */
namespace GalneLix
{
    public partial class ucParaLabelBG : ucParaBase
    {
        public ucParaLabelBG()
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
