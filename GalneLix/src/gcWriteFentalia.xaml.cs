/*
 * Lets the technician pick a controller parameter by name, read its details and write a new value
 * to it. The constructor fills the combo box with the names of parameters whose Accessibility is
 * not NoVisible, in sorted order. Every selection change runs ReloadVal, which finds the Parametro
 * by its name, then the matching MessageParameter by CodParameter, and fills the labels. The Write
 * button queues the typed text in Plist, executes it, then calls ReloadVal again so the shown
 * value is re-read.
 */
using Seltefen;
using Seltefen.Models;
using Seltefen.Priv;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class gcWriteFentalia : gcBase
    {
        public gcWriteFentalia()
        {
            InitializeComponent();
            List<string> names = new List<string>();
            foreach (MessageParameter messageParameter in Dispaccio.Instance.MessageParameterList)
            {
                if (messageParameter.Parameter.Accessibility != ParametrerAccesibility.NoVisible)
                {
                    names.Add(messageParameter.Parameter.Name);
                }
            }
            // OrderBy on strings uses the default culture-sensitive comparison; any duplicate
            // names stay in the list.
            this.list.ItemsSource = names.OrderBy(x => x);
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ReloadVal();
        }

        private void ReloadVal()
        {
            // Everything the panel shows depends on this name lookup in the view model.
            Parametro parametro = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(list.SelectedValue.ToString());
            // The null check inside the lambda makes an unknown name yield a null match instead of
            // comparing codes.
            MessageParameter messageParameter = Dispaccio.Instance.MessageParameterList.FirstOrDefault((MessageParameter x) => parametro != null && x.CodParameter == parametro.CodParameter);
            if (parametro != null)
            {
                labelDesc.Content = parametro.Description;
                labelBlocco.Content = parametro.CodMessage;
                // The type text comes from the enum entry whose IDEnumParaType equals the
                // parameter's Type code.
                labelTipo.Content = Dispaccio.Instance.Rep.GetAllEnumParameterTypes().FirstOrDefault((EnumParameterType x) => x.IDEnumParaType == messageParameter.Parameter.Type).EnumDescription2;
                labelConv.Content = messageParameter.Parameter.ConversionModel;
                labelMin.Content = messageParameter.Parameter.MinValue;
                labelMax.Content = messageParameter.Parameter.MaxValue;
                // Only the current value comes from the view model's Parametro; conversion and
                // limits come from the MessageParameter.
                labelVal.Content = parametro.ValueMeasure;
            }
            else
            {
                labelDesc.Content = "-";
                labelBlocco.Content = "-";
                labelTipo.Content = "-";
                labelConv.Content = "-";
                labelMin.Content = "-";
                labelMax.Content = "-";
                labelVal.Content = "-";
            }
            // The input box is emptied on every reload, so after a write it is blank again.
            txVal.Text = string.Empty;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // With no parameter selected there is nothing to write.
            if (list.SelectedValue == null)
                return;
            // The parameter name and the raw, unconverted text are queued together.
            Dispaccio.Instance.Plist.Add(list.SelectedValue.ToString(), txVal.Text);
            Dispaccio.Instance.Plist.Execute(false, true, true);
            ReloadVal();
        }
    }
}
