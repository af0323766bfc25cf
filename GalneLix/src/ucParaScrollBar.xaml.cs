/*
 * A parameter set by moving a bar between its limits (the MinValue and MaxValue of the parameter,
 * or of the unit parameter a computed one writes); each move writes the parameter.
 */
using System.Linq;
using Seltefen;
using Seltefen.Models;

namespace GalneLix
{
    public partial class ucParaScrollBar : ucParaBase
    {
        public ucParaScrollBar()
        {
            InitializeComponent();
        }

        protected override void BindParameter()
        {
            Parametro p = Parametro;
            Parameter limits = (p?.MessageParameter ?? Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroByName((p as ParametroEx)?.ParaNameList.FirstOrDefault())?.MessageParameter)?.Parameter;
            if (limits != null)
            {
                bar.Minimum = limits.MinValue ?? 0;
                bar.Maximum = limits.MaxValue ?? 0;
            }
            BindValue(bar, System.Windows.Controls.Primitives.RangeBase.ValueProperty, nameof(Parametro.ValueDouble), true);
        }
    }
}
