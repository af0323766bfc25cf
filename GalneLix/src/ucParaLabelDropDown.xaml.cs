/*
 * A parameter shown as a caption beside a drop-down of its values (its Options); the value picked
 * is written to the parameter.
 */
namespace GalneLix
{
    public partial class ucParaLabelDropDown : ucParaBase
    {
        public ucParaLabelDropDown()
        {
            InitializeComponent();
        }

        protected override void BindParameter()
        {
            BindCaption(lbl);
            BindOptions(cmb);
        }
    }
}
