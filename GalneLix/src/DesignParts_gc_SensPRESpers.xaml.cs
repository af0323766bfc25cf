/*
 * Shows two labelled parameter editors only to admins, or to super-experts when TIPO_SENS_MAP
 * selects a known sensor whose record has MAP equal to 2. Every other level never sees them. On
 * load the panel hides itself, binds Tag to TIPO_SENS_MAP.Value and watches Tag, so each change of
 * the selection re-runs the check on the dispatcher. Its VerifyUserLevel does not call the base,
 * so the component-table level lookup and the border colouring never run for this panel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class gc_SensPRESpers : gcBase
    {
        public gc_SensPRESpers()
        {
            InitializeComponent();
        }

        public override void gcBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;
                if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                {
                    // Tag serves only as a change trigger; the check reads TIPO_SENS_MAP from the
                    // shared view model, not from Tag.
                    this.SetBinding(FrameworkElement.TagProperty, "TIPO_SENS_MAP.Value");
                    var dpd = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(TagProperty, typeof(UserControl));
                    if (dpd != null)
                    {
                        dpd.AddValueChanged(this, ChangeDataEvent);
                    }
                    this.Visibility = Visibility.Hidden;
                    // The check is queued, so visibility is decided after this Loaded handler
                    // returns.
                    this.VerifyUserLevel();
                }
            }
        }

        protected override void VerifyUserLevel()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel == Seltefen.EnumUserLevel.USER_LEVEL_ADMIN)
                {
                    this.Visibility = Visibility.Visible;
                }
                else if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel == Seltefen.EnumUserLevel.USER_LEVEL_SUPER_EXPERT)
                {
                    // Sensor codes are compared as strings, so the selection is passed through
                    // SELTEFENConvert.ToString first. When no code matches, the panel is hidden.
                    var PSRec = Seltefen.Priv.Dispaccio.Instance.PressureSensorList.FirstOrDefault(x => x.CodPressureSensor == Seltefen.Common.SELTEFENConvert.ToString(Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.TIPO_SENS_MAP.Value));
                    if (PSRec != null)
                    {
                        // a questo punto devo verificare se il sensore all'ID_Tipo_Sens è per la MAP
                        if (PSRec.MAP == 2)
                        {
                            this.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            this.Visibility = Visibility.Hidden;
                        }
                    }
                    else
                    {
                        this.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    this.Visibility = Visibility.Hidden;
                }
            }));
        }

        private void ChangeDataEvent(object sender, EventArgs e)
        {
            this.VerifyUserLevel();
        }

        /// <summary>
        /// Calls SimulaEnter on all four editors in layout order when the button fires its preview
        /// mouse-down event.
        /// </summary>
        private void ucPulsanteText_OnBtnPreviewMouseDown(object sender, EventArgs e)
        {
            FirstLabelTextbox.SimulaEnter();
            FirstTextbox.SimulaEnter();
            SecondLabelTextbox.SimulaEnter();
            SecondTextbox.SimulaEnter();
        }
    }
}
