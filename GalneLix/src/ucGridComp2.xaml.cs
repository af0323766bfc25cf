/*
 * A compensation table of the unit, named by the control's Name (COMP_PRESS_GAS, COMP_TEMP_GAS,
 * ...): one row for each point, with the point's value (<Name>_VAL_n) and the correction there in
 * percent (<Name>_PERC_n). A value edited in the grid is written to the unit. r1 is the title row
 * and brd the frame, which a panel that has its own may take away. The rows are made again from the
 * model in use each time the table shows.
 */
using System.Collections.Generic;
using System.Windows;
using Seltefen;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class ucGridComp2 : UcMapBase
    {
        public ucGridComp2()
        {
            InitializeComponent();
        }

        public override void Refresh()
        {
            txtTitle.Text = Dispaccio.Instance.GetTranslation(Name);
            colVal.Header = Dispaccio.Instance.GetTranslation("txt_comp_val");
            colPerc.Header = Dispaccio.Instance.GetTranslation("txt_comp_perc");
            List<object> rows = new List<object>();
            ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
            for (int i = 0; vm.GetParametroByName(Name + "_VAL_" + i) != null; i++)
                rows.Add(new { Row = i, Val = vm.GetParametroByName(Name + "_VAL_" + i), Perc = vm.GetParametroByName(Name + "_PERC_" + i) });
            grid1.ItemsSource = rows;
            base.Refresh();
        }

        public void UcMapBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && !System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                Refresh();
        }
    }
}
