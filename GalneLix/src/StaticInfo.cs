/*
 * State the program's windows and screens share: the main window and its cockpit panel, the
 * flags the close path reads, the reused "please wait" window and the default text colour.
 */
using System.Windows.Controls;
using System.Windows.Media;
using Seltefen;

namespace GalneLix
{
    public static class StaticInfo
    {
        public static MainW MainWin { get; set; }

        /// <summary>The docked panel that holds the cockpit, chosen by the distribution's CockpitPosition.</summary>
        public static DockPanel pnlCockpit { get; set; }

        /// <summary>Whether new screens collapse the cockpit.</summary>
        public static bool HideCockpit { get; set; }

        /// <summary>Closing the main window goes back to the start screen instead, while another screen shows.</summary>
        public static bool ReturnTomain { get; set; }

        /// <summary>Closing the main window first asks whether to save the configuration.</summary>
        public static bool AskForSave { get; set; }

        public static MsgUpdate MsgUpdateWin { get; set; }

        /// <summary>The theme's text colour (black when no theme loads).</summary>
        public static Brush DefaultTextColor { get; set; }

        /// <summary>User levels the screens compare with.</summary>
        public static class Levels
        {
            /// <summary>The first level above none: below it a screen hides its protected data.</summary>
            public const EnumUserLevel UNSECURE = EnumUserLevel.NoPassword;
        }
    }
}
