/*
 * A parameter shown as a drop-down of its values (its Options), without caption; the value picked
 * is written to the parameter.
 */
namespace GalneLix
{
    public partial class ucParaDropDown : ucParaBase
    {
        public ucParaDropDown()
        {
            InitializeComponent();
        }

        protected override void BindParameter()
        {
            BindOptions(cmb);
        }
    }
}
