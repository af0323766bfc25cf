/*
 * Code-behind for a set of screens and panels that mostly just load their markup. The
 * diagnostic-port adaptation controls turn AdaptOBDRis requests on when they become visible and
 * off when hidden. Every one of them goes through the same Dispaccio.Instance view model, so they
 * all drive one shared request switch. One control also collapses its schema panel by user level,
 * and re-applies that rule on refresh. Each time an autotune list is shown it deletes the saved
 * tune file, sets AUTOTUNESTEP to 0 and then runs a selection command.
 */
#pragma warning disable CS1591

namespace GalneLix {
    /// <summary>
    /// AdaptivityOBDList_03
    /// </summary>
    public partial class AdaptivityOBDList_03 : global::GalneLix.ViewBase, global::System.Windows.Markup.IComponentConnector {
        public AdaptivityOBDList_03() {
            this.InitializeComponent();
        }
    }
}

#pragma warning restore CS1591

#pragma warning disable CS1591

namespace GalneLix {
    /// <summary>
    /// ucAdatOBDControl_04
    /// </summary>
    public partial class ucAdatOBDControl_04 : global::System.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector {
        public ucAdatOBDControl_04() {
            this.InitializeComponent();
            // The handler is attached after InitializeComponent, so it runs for every later
            // visibility change, including the first time the control is shown.
            this.IsVisibleChanged += this.ViewBase_IsVisibleChanged;
        }

        private void ViewBase_IsVisibleChanged(object sender, global::System.Windows.DependencyPropertyChangedEventArgs e) {
            // In the designer the handler returns before touching Dispaccio.Instance, so laying
            // out the control never switches a request.
            if (global::System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) {
                return;
            }
            // NewValue holds the new IsVisible value boxed as bool; true switches requests on and
            // returns, so each change makes exactly one of the two calls.
            if ((bool)e.NewValue) {
                global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptOBDRis.ActivateByRequest(true);
                return;
            }
            // Hiding passes false to undo the earlier true; because every control of this kind
            // drives the same AdaptOBDRis object, hiding one passes false even if another is still
            // visible.
            global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptOBDRis.ActivateByRequest(false);
        }
    }
}

#pragma warning restore CS1591

#pragma warning disable CS1591

namespace GalneLix {
    /// <summary>
    /// ucAdatOBDControl_50
    /// </summary>
    public partial class ucAdatOBDControl_50 : global::System.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector {
        public ucAdatOBDControl_50() {
            this.InitializeComponent();
            // Same show/hide pairing as ucAdatOBDControl_04, wired the same way right after the
            // markup loads.
            this.IsVisibleChanged += this.ViewBase_IsVisibleChanged;
        }

        private void ViewBase_IsVisibleChanged(object sender, global::System.Windows.DependencyPropertyChangedEventArgs e) {
            if (global::System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) {
                return;
            }
            // True on show, false on hide, against the same shared AdaptOBDRis object.
            if ((bool)e.NewValue) {
                global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptOBDRis.ActivateByRequest(true);
                return;
            }
            global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptOBDRis.ActivateByRequest(false);
        }
    }
}

#pragma warning restore CS1591

#pragma warning disable CS1591

namespace GalneLix {
    /// <summary>
    /// ucAdatOBDControl_02
    /// </summary>
    public partial class ucAdatOBDControl_02 : global::GalneLix.ucBase, global::System.Windows.Markup.IComponentConnector {
        public ucAdatOBDControl_02() {
            // This constructor subscribes no handler, so ViewBase_IsVisibleChanged runs only if
            // something else attaches it.
            this.InitializeComponent();
        }

        private void ViewBase_IsVisibleChanged(object sender, global::System.Windows.DependencyPropertyChangedEventArgs e) {
            if (global::System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) {
                return;
            }
            if ((bool)e.NewValue) {
                global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptOBDRis.ActivateByRequest(true);
                // The schema rule is re-checked on every show, after requests are switched on, so
                // a user level that changed while the control was hidden takes effect. Hiding
                // leaves the schema as it was.
                this.VisibilitaSchema();
                return;
            }
            global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptOBDRis.ActivateByRequest(false);
        }

        private void VisibilitaSchema() {
            // A user level above Standard gives Collapsed, which also frees the panel's layout
            // space, while Standard or below gives Visible.
            if (global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel > global::Seltefen.EnumUserLevel.Standard) {
                this.schemaOBD.Visibility = global::System.Windows.Visibility.Collapsed;
                return;
            }
            this.schemaOBD.Visibility = global::System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Re-applies only the schema rule; unlike a show, it leaves the AdaptOBDRis request
        /// untouched.
        /// </summary>
        public override void Refresh() {
            this.VisibilitaSchema();
        }
    }
}

#pragma warning restore CS1591

#pragma warning disable CS1591

namespace GalneLix {
    /// <summary>
    /// ucAdatOBDControl_03
    /// </summary>
    public partial class ucAdatOBDControl_03 : global::System.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector {
        public ucAdatOBDControl_03() {
            this.InitializeComponent();
            // Same visibility-driven request switch as the other adaptation controls.
            this.IsVisibleChanged += this.ViewBase_IsVisibleChanged;
        }

        private void ViewBase_IsVisibleChanged(object sender, global::System.Windows.DependencyPropertyChangedEventArgs e) {
            if (global::System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) {
                return;
            }
            if ((bool)e.NewValue) {
                global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptOBDRis.ActivateByRequest(true);
                return;
            }
            global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptOBDRis.ActivateByRequest(false);
        }
    }
}

#pragma warning restore CS1591

#pragma warning disable CS1591

namespace GalneLix {
    /// <summary>
    /// ucAdatOBDControl
    /// </summary>
    public partial class ucAdatOBDControl : global::System.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector {
        public ucAdatOBDControl() {
            this.InitializeComponent();
            // Same wiring as the numbered variants; the handler below drives the same shared
            // request object.
            this.IsVisibleChanged += this.ViewBase_IsVisibleChanged;
        }

        private void ViewBase_IsVisibleChanged(object sender, global::System.Windows.DependencyPropertyChangedEventArgs e) {
            if (global::System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) {
                return;
            }
            if ((bool)e.NewValue) {
                global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptOBDRis.ActivateByRequest(true);
                return;
            }
            global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptOBDRis.ActivateByRequest(false);
        }
    }
}

#pragma warning restore CS1591

#pragma warning disable CS1591

namespace GalneLix {
    /// <summary>
    /// AdvancedList_03
    /// </summary>
    public partial class AdvancedList_03 : global::GalneLix.ViewBase, global::System.Windows.Markup.IComponentConnector {
        public AdvancedList_03() {
            this.InitializeComponent();
        }
    }
}

#pragma warning restore CS1591

#pragma warning disable CS1591

namespace GalneLix {
    /// <summary>
    /// AutotuneList_04
    /// </summary>
    public partial class AutotuneList_04 : global::GalneLix.ViewBase, global::System.Windows.Markup.IComponentConnector {
        public AutotuneList_04() {
            this.InitializeComponent();
        }

        private void ViewBase_IsVisibleChanged(object sender, global::System.Windows.DependencyPropertyChangedEventArgs e) {
            // Only becoming visible triggers the reset; hiding does nothing.
            if ((bool)e.NewValue) {
                // The existence check guards the Delete, so a tune saved during an earlier show
                // does not carry over into this one.
                if (global::System.IO.File.Exists(global::Seltefen.Priv.Dispaccio.Instance.Folders.FileTuneSave)) {
                    global::System.IO.File.Delete(global::Seltefen.Priv.Dispaccio.Instance.Folders.FileTuneSave);
                }
                global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value = 0;
                // Runs after the file is gone and the step is 0, so the command sees the reset
                // state.
                global::Seltefen.Priv.Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=AutotuneSetAllSelections");
            }
        }
    }
}

#pragma warning restore CS1591

#pragma warning disable CS1591

namespace GalneLix {
    /// <summary>
    /// AutotuneList_03
    /// </summary>
    public partial class AutotuneList_03 : global::GalneLix.ViewBase, global::System.Windows.Markup.IComponentConnector {
        public AutotuneList_03() {
            this.InitializeComponent();
            // Sets a static flag on every construction, and nothing in these classes sets it back
            // to false.
            GalneLix.StaticInfo.HideCockpit = true;
        }

        /// <summary>The step the wizard's buttons follow (that of the model in use when last shown).</summary>
        private global::Seltefen.ParametroEx step;

        /// <summary>Each step of the wizard shows its buttons again.</summary>
        private void Step_OnChange(object sender, global::System.EventArgs e) {
            foreach (string button in new[] { "AUTOTUNEBTNSTART", "AUTOTUNEBTNOK", "AUTOTUNEBTNSKIP", "AUTOTUNEBTNCANCEL", "AUTOTUNEBTNWIZMAP", "AUTOTUNEBTNCUSTOMERMAP", "AUTOTUNEBTNOBD" })
                global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroEXByName(button)?.ForceVisualUpdate();
        }

        private void ViewBase_IsVisibleChanged(object sender, global::System.Windows.DependencyPropertyChangedEventArgs e) {
            // Same three steps as AutotuneList_04, in the same order: delete the saved tune file,
            // set the step to 0, then run the selection command.
            if ((bool)e.NewValue) {
                if (step != global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP) {
                    step = global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP;
                    step.OnChange += Step_OnChange;
                }
                if (global::System.IO.File.Exists(global::Seltefen.Priv.Dispaccio.Instance.Folders.FileTuneSave)) {
                    global::System.IO.File.Delete(global::Seltefen.Priv.Dispaccio.Instance.Folders.FileTuneSave);
                }
                global::Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value = 0;
                global::Seltefen.Priv.Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=AutotuneSetAllSelections");
            }
        }
    }
}

#pragma warning restore CS1591

#pragma warning disable CS1591

namespace GalneLix {
    /// <summary>
    /// AutotuneTabOri.xaml
    /// </summary>
    public partial class AutotuneTabOri : global::System.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector {
        public AutotuneTabOri() {
            this.InitializeComponent();
        }
    }
}

#pragma warning restore CS1591

#pragma warning disable CS1591

namespace GalneLix {
    /// <summary>
    /// CockPit_05
    /// </summary>
    public partial class CockPit_05 : global::System.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector {
        public CockPit_05() {
            this.InitializeComponent();
        }
    }
}

#pragma warning restore CS1591

#pragma warning disable CS1591

namespace GalneLix {
    /// <summary>
    /// CockPit_04
    /// </summary>
    public partial class CockPit_04 : global::System.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector {
        /// <summary>
        /// Declares no named elements; it only loads its markup.
        /// </summary>
        public CockPit_04() {
            this.InitializeComponent();
        }
    }
}

#pragma warning restore CS1591

#pragma warning disable CS1591

namespace GalneLix {
    /// <summary>
    /// CockPit_03
    /// </summary>
    public partial class CockPit_03 : global::System.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector {
        public CockPit_03() {
            this.InitializeComponent();
        }
    }
}

#pragma warning restore CS1591

#pragma warning disable CS1591

namespace GalneLix {
    /// <summary>
    /// CockPit_02
    /// </summary>
    public partial class CockPit_02 : global::System.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector {
        public CockPit_02() {
            this.InitializeComponent();
        }
    }
}

#pragma warning restore CS1591
