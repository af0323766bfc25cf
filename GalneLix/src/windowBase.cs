/*
 * Base of the program's main window. Avvio starts the program once the window is built: it builds
 * the model of the firmware in use when there is none, binds the window to it, drops a security-check
 * file that is not this PC's, runs the licence check (which opens the start screen, or the licence
 * window) and, only when the check let the program in, writes the security-check file with this PC's
 * code and shows the window (the close path deletes the file). ss follows each new model: the
 * window binds to it and everything is refreshed and polled again. Refresh refreshes the controls
 * on screen, RefreshForced every control (hidden screens too); controls inside a screen are left to
 * the screen's own Refresh.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Seltefen.Priv;

namespace GalneLix
{
    public class windowBase : Window
    {
        public void Avvio()
        {
            if (Dispaccio.Instance.ViewModelOneInstance == null)
                Dispaccio.Instance.Init();
            DataContext = Dispaccio.Instance.ViewModelOneInstance;

            Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=VerifySecurityCheckFile");
            Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=VerifyLicense");
            if (Dispaccio.Instance.HasValidLicense || Dispaccio.Instance.DistributionInUse.HasLicenselessLevel)
            {
                Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=CreateSecurityCheckFile");
                Show();
            }
        }

        /// <summary>Runs on the UI thread after Dispaccio has built a new model of the unit.</summary>
        public void ss()
        {
            DataContext = Dispaccio.Instance.ViewModelOneInstance;
            Dispaccio.Instance.CommonUseIntance.RefreshMainWindow(true);
        }

        /// <summary>Gives the window the theme's style for windows (implicit styles reach only the Window type itself).</summary>
        public void SetStyle()
        {
            SetResourceReference(StyleProperty, typeof(Window));
        }

        /// <summary>Sets the distribution's name as title; callable from any thread.</summary>
        public void SetTitle()
        {
            Dispatcher.Invoke(() => Title = Dispaccio.Instance.DistributionInUse.Name);
        }

        public virtual void Refresh()
        {
            RefreshChildren(true);
        }

        public void RefreshForced()
        {
            RefreshChildren(false);
        }

        private void RefreshChildren(bool onScreenOnly)
        {
            ChildControls cc = new ChildControls();
            List<object> all = cc.GetChildren(this, int.MaxValue);
            HashSet<object> inViews = new HashSet<object>(all.OfType<ViewBase>().SelectMany(v => cc.GetChildren(v, int.MaxValue)));
            foreach (IRefresh r in all.OfType<IRefresh>().Where(x => !inViews.Contains(x)).ToList())
                if (!onScreenOnly || ParentVisible((DependencyObject)r))
                    r.Refresh();
        }

        /// <summary>Whether the element's parent shows, so an element that hides itself (by level) still counts.</summary>
        private static bool ParentVisible(DependencyObject element)
        {
            DependencyObject parent = (element is Visual ? VisualTreeHelper.GetParent(element) : null) ?? LogicalTreeHelper.GetParent(element);
            return !(parent is UIElement u) || u.IsVisible;
        }
    }
}
