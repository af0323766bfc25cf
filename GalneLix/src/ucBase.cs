/*
 * Base of the panels and widgets that follow the user level: a panel shows only when the level it
 * requires (UserLevel) does not exceed the level in use, unless it ignores levels. ParamName,
 * VisibleBoolPropertyName and BorderBrushPropertyName name the view-model paths a panel binds to
 * (gcBase and its panels read them).
 */
using System.Windows;
using System.Windows.Controls;
using Seltefen;
using Seltefen.Priv;

namespace GalneLix
{
    public class ucBase : UserControl, IRefresh
    {
        /// <summary>Name of the parameter (or view-model path) the panel shows.</summary>
        public string ParamName { get; set; }

        /// <summary>The level the panel requires.</summary>
        public EnumUserLevel UserLevel { get; set; }

        /// <summary>Path of a bool that decides the panel's visibility instead of the level.</summary>
        public string VisibleBoolPropertyName { get; set; }

        /// <summary>Path of a bool that shows the panel's highlight.</summary>
        public string BorderBrushPropertyName { get; set; }

        /// <summary>The panel keeps its visibility whatever the level.</summary>
        public bool IgnoreUsersLevel { get; set; }

        /// <summary>Set once the first Loaded has run.</summary>
        public bool loaded { get; set; }

        /// <summary>Set once the panel's bindings are in place.</summary>
        public bool initialized { get; set; }

        public virtual void Refresh()
        {
            VerifyUserLevel();
        }

        protected virtual void VerifyUserLevel()
        {
            if (IgnoreUsersLevel || System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                return;
            Visibility = UserLevel <= Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
