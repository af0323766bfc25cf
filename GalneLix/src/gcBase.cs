/*
 * Base for the grouped panels: it decides whether a panel is shown and tints its RootBorder by the
 * panel's required level. Loading hides the panel and calls Refresh, which queues VerifyUserLevel
 * on the dispatcher. The check first looks up the required level by ParamName once, then takes
 * visibility from a bound bool property or from a level comparison, and finally starts a thread
 * that colours the border after 200 ms. Subclasses that override VerifyUserLevel without calling
 * the base skip the lookup, the visibility decision and the colouring.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Seltefen.Models;

namespace GalneLix
{
    public class gcBase : ucBase
    {
        /// <summary>
        /// Set after the first lookup, so later checks reuse UserLevel without searching the
        /// component list again, even when no record matched.
        /// </summary>
        private bool DBChecked = false;
        /// <summary>
        /// Becomes true once the border brush step has run, so every later SetBrdColor call does
        /// nothing.
        /// </summary>
        private bool BorderColorDone = false;

        /// <summary>
        /// Queues the check, so it runs on the UI thread after the caller returns.
        /// </summary>
        public override void Refresh()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.VerifyUserLevel();
            }));
        }

        protected override void VerifyUserLevel()
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // The table value replaces UserLevel only when it is positive. A zero or negative
            // value, a missing record or a null ParamName keeps the level set on the control; for
            // example, a VisibleUserLevel of 3 becomes UserLevel 3.
            if (!DBChecked)
            {
                if (ParamName != null)
                {
                    DistributionComponentUI DistCompRecord = Seltefen.Priv.Dispaccio.Instance.DistributionComponentUIList.FirstOrDefault(x => x.CodComponent == ParamName);
                    if (DistCompRecord != null)
                    {
                        if (DistCompRecord.VisibleUserLevel > 0)
                        {
                            UserLevel = (Seltefen.EnumUserLevel)DistCompRecord.VisibleUserLevel;
                        }
                    }
                }
                DBChecked = true;
            }

            // A named bool property takes priority over the level rule. The first call binds
            // Visibility to it through BoolToVisibilityConverter, and later calls only refresh the
            // target from the source.
            if (VisibleBoolPropertyName != null)
            {
                var be = this.GetBindingExpression(VisibilityProperty);
                if (be == null)
                {
                    Binding b = new Binding(VisibleBoolPropertyName);
                    b.Converter = new BoolToVisibilityConverter();

                    this.SetBinding(VisibilityProperty, b);
                }
                else
                {
                    be.UpdateTarget();
                }

            }
            else if (!IgnoreUsersLevel)
            {
                // The comparison uses enum order: a required level equal to the current level
                // shows the panel. IgnoreUsersLevel leaves Visibility as it already is.
                if (UserLevel <= Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel)
                {
                    this.Visibility = Visibility.Visible;
                }
                else
                {
                    this.Visibility = Visibility.Hidden;
                }
            }

            try
            {
                // Every call starts a new thread. Only failures to create or start it are caught;
                // SetBrdColor runs off the UI thread and reaches the controls through Dispatcher.
                System.Threading.Thread Thr = new System.Threading.Thread(() =>
                {
                    System.Threading.Thread.Sleep(200); //serve perchè da il tempo al form di completare la creazione e quindi di essere pronto alla ricerca di controlli figli
                    SetBrdColor();
                });
                Thr.Start();
            }
            catch { }
        }

        /// <summary>
        /// The loaded flag makes this run once per instance, so a second Loaded neither hides the
        /// panel again nor re-queues the check.
        /// </summary>
        public virtual void gcBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;
                if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                {
                    // The panel stays hidden until the queued check sets its visibility.
                    this.Visibility = Visibility.Hidden;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// A panel that is not visible is left uncoloured, so a later check can colour it once it
        /// is shown.
        /// </summary>
        protected void SetBrdColor()
        {
            if (!BorderColorDone) //se non è ancora stato modificato il colore deo bordo
            {
                // Invoke is needed because this runs on the worker thread, and Visibility must be
                // read on the UI thread.
                if (Dispatcher.Invoke(() => Visibility) == Visibility.Visible) //verifica se il controllo è visibile
                {
                    ChildControls ch = new ChildControls();
                    try
                    {
                        // setta colore container
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var brd = (Border)ch.GetChildControlByName(this, "RootBorder");
                            // When RootBorder is not found, BorderColorDone stays false, so the
                            // next check tries again.
                            if (brd != null)
                            {
                                BrushNameToBrushConverter br = new BrushNameToBrushConverter();
                                // imposto bordo definitivo
                                if (UserLevel == Seltefen.EnumUserLevel.USER_LEVEL_EXPERT)//livello expert
                                {
                                    brd.BorderBrush = (SolidColorBrush)br.Convert("ColorExpert", null, null, null);
                                }
                                else if (UserLevel >= Seltefen.EnumUserLevel.USER_LEVEL_SUPER_EXPERT) // superexpert ed admin
                                {
                                    brd.BorderBrush = (SolidColorBrush)br.Convert("ColorSuperExpert", null, null, null);
                                }
                                // Levels below expert keep the XAML brush, but the flag is still
                                // set, so no later call recolours them.
                                BorderColorDone = true;
                            }
                        }));
                    }
                    catch { }
                }
            }
        }
    }
}
