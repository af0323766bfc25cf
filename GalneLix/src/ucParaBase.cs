/*
 * Base of the parameter controls. ParamName names the parameter the control shows: a property of
 * the view model, a unit parameter or a computed one. Once loaded, the control binds its inner
 * controls with paths that start with that name, so the program's polling scan finds the
 * parameter on screen; the caption is the parameter's description, and edits are written through
 * the parameter itself (Value, ValueBool, ValueDouble, SelectedValue). The control is enabled as
 * the parameter is, and hidden when the parameter is not visible (absent from the firmware in use,
 * or above the user level).
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Seltefen;
using Seltefen.Priv;

namespace GalneLix
{
    public class ucParaBase : ucBase
    {
        private ucLabel caption;
        private ComboBox optionsBox;

        public ucParaBase()
        {
            Loaded += ucParaBase_Loaded;
        }

        /// <summary>The parameter shown, or null when the view model has none of that name.</summary>
        protected Parametro Parametro
        {
            get
            {
                ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
                return vm?.GetParametroByName(ParamName) ?? vm?.GetParametroEXByName(ParamName);
            }
        }

        private void ucParaBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (!initialized && ParamName != null && !DesignerProperties.GetIsInDesignMode(this))
            {
                initialized = true;
                SetBinding(IsEnabledProperty, new Binding(ParamName + "." + nameof(Parametro.Enabled)) { Mode = BindingMode.OneWay });
                BindParameter();
                Refresh();
            }
        }

        /// <summary>Binds the control's inner controls to the parameter.</summary>
        protected virtual void BindParameter()
        {
        }

        /// <summary>Shows the parameter's description in lbl.</summary>
        protected void BindCaption(ucLabel lbl)
        {
            caption = lbl;
            lbl.lblTitle.SetBinding(TextBlock.TextProperty, new Binding(ParamName + "." + nameof(Parametro.Description)) { Mode = BindingMode.OneWay });
        }

        /// <summary>Binds property of target to member of the parameter; with twoWay the control's edits are written to it.</summary>
        protected void BindValue(FrameworkElement target, DependencyProperty property, string member, bool twoWay, UpdateSourceTrigger trigger = UpdateSourceTrigger.Default)
        {
            target.SetBinding(property, new Binding(ParamName + "." + member) { Mode = twoWay ? BindingMode.TwoWay : BindingMode.OneWay, UpdateSourceTrigger = trigger });
        }

        /// <summary>Lists the parameter's Options in box; the one picked is written as the parameter's SelectedValue.</summary>
        protected void BindOptions(ComboBox box)
        {
            optionsBox = box;
            BindValue(box, ItemsControl.ItemsSourceProperty, nameof(Parametro.Options), false);
            BindValue(box, Selector.SelectedItemProperty, nameof(Parametro.SelectedValue), true);
        }

        /// <summary>Shows the caption and the values again in the language in use, and checks the level.</summary>
        public override void Refresh()
        {
            caption?.lblTitle.GetBindingExpression(TextBlock.TextProperty)?.UpdateTarget();
            Parametro?.SetOptions();
            optionsBox?.Items.Refresh();
            base.Refresh();
        }

        protected override void VerifyUserLevel()
        {
            base.VerifyUserLevel();
            if (!IgnoreUsersLevel && !DesignerProperties.GetIsInDesignMode(this) && Parametro?.Visible != true)
                Visibility = Visibility.Collapsed;
        }
    }
}
