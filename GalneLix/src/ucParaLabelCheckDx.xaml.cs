/*
 * An on/off parameter: its caption with the check box on the right; ticking the box writes the
 * parameter.
 */
namespace GalneLix
{
    public partial class ucParaLabelCheckDx : ucParaBase
    {
        public ucParaLabelCheckDx()
        {
            InitializeComponent();
        }

        protected override void BindParameter()
        {
            BindCaption(lbl);
            BindValue(chk, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, nameof(Seltefen.Parametro.ValueBool), true);
        }
    }
}
