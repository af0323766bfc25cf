/*
 * Uses the same display rule and wiring as gc_SensPRESpers. Admins always see these two labelled
 * editors, super-experts only when TIPO_SENS_MAP names a sensor record whose MAP is 2, and every
 * other level never does. Tag is bound to TIPO_SENS_MAP.Value, and a value-changed handler on Tag
 * queues a fresh check, so changing the sensor selection shows or hides the panel. VerifyUserLevel
 * is overridden without calling the base, so the ParamName lookup and the border colouring do not
 * happen here.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class gc_SensMAPpers : gcBase
    {
        public gc_SensMAPpers()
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
                    // The handler registered next fires on every change of this bound value, and
                    // ChangeDataEvent only queues a new check.
                    this.SetBinding(FrameworkElement.TagProperty, "TIPO_SENS_MAP.Value");
                    var dpd = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(TagProperty, typeof(UserControl));
                    if (dpd != null)
                    {
                        dpd.AddValueChanged(this, ChangeDataEvent);
                    }
                    // The panel starts hidden, so it appears only after the queued check allows
                    // it.
                    this.Visibility = Visibility.Hidden;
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
                    // FirstOrDefault returns null when no sensor code equals the selection's
                    // string form, and that case hides the panel.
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
        /// Runs SimulaEnter on each of the four editors in turn.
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
