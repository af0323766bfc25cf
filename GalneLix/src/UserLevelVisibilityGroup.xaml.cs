/*
 * Shows its frame only while POS_SONDA1 converts to 2, ENUM_LAMBD_MASK is on, and the current user
 * level reaches the level set for component gc015. On first load it binds Tag to the mask flag and
 * watches Tag for changes, so each flip of the flag reruns the check. The check itself runs queued
 * on the dispatcher and ends by refreshing the border colour.
 */
using Seltefen;
using Seltefen.Common;
using Seltefen.Priv;
using Seltefen.SF;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per UserLevelVisibilityGroup.xaml
    /// </summary>
    public partial class UserLevelVisibilityGroup : gcBase
    {
        public UserLevelVisibilityGroup()
        {
            InitializeComponent();
            // The shared descriptor holds the Tag handler strongly, so leaving the tree removes it
            // and clears loaded; the next Loaded binds and adds it again.
            Unloaded += (s, e) =>
            {
                DependencyPropertyDescriptor.FromProperty(UserControl.TagProperty, typeof(UserControl))?.RemoveValueChanged(this, ChangeDataEvent);
                loaded = false;
            };
        }

        public override void gcBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree; the flag, cleared
            // on Unloaded, stops the binding and the change handler from being added twice.
            if (!loaded)
            {
                loaded = true;
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    SetBinding(TagProperty, "ENUM_LAMBD_MASK.ValueBool");

                    DependencyPropertyDescriptor broadCastDesc = DependencyPropertyDescriptor.FromProperty(UserControl.TagProperty, typeof(UserControl));
                    if (broadCastDesc != null)
                    {
                        broadCastDesc.AddValueChanged(this, new EventHandler(ChangeDataEvent));
                    }
                    // The group stays Hidden until the queued check runs, which then picks Visible
                    // or Collapsed.
                    Visibility = Visibility.Hidden;
                    this.VerifyUserLevel();
                }
            }
        }

        private void ChangeDataEvent(object sender, EventArgs e)
        {
            this.VerifyUserLevel();
        }

        protected override void VerifyUserLevel()
        {
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                base.VerifyUserLevel();
                EnumUserLevel userLevel = EnumUserLevel.NOLEV;

                // With no gc015 entry, or an EnabledUserLevel of 0, the required level stays
                // NOLEV; an entry with 3 requires level 3, so a user at level 2 sees the group
                // collapsed.
                Seltefen.Models.DistributionComponentUI component = Dispaccio.Instance.DistributionComponentUIList.FirstOrDefault(x => x.CodComponent == "gc015");
                if (component != null && component.EnabledUserLevel > 0)
                {
                    userLevel = (EnumUserLevel)component.EnabledUserLevel;
                }
                if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.POS_SONDA1.Value) == 2 &&
                    Dispaccio.Instance.ViewModelOneInstance.ENUM_LAMBD_MASK.ValueBool &&
                    (int)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel >= (int)userLevel)
                {
                    Visibility = Visibility.Visible;
                }
                else
                    Visibility = Visibility.Collapsed;
                SetBrdColor();
            }),
                    null
                    );
        }
    }
}
