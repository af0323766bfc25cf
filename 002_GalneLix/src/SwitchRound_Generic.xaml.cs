/*
 * Hosts whichever ISwitchRound implementation is configured under the SwitchRound distribution
 * function, either one instance shared by all hosts or a new one per host. The static constructor
 * resolves the function and builds the shared instance once per app domain, before the first host
 * exists. Each host's constructor then picks an instance by IsSingleton, copies LiveUpdate onto it
 * and places it in SwitchSquarePlaceholder.
 */
using Seltefen.Models;
using Seltefen.Priv;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class SwitchRound_Generic : UserControl
    {
        private readonly ISwitchRound switchRoundTransient;
        private static readonly ISwitchRound switchRoundSingleton;
        private static readonly DistributionFunction distributionFunction;

        /// <summary>
        /// Chooses by the current IsSingleton value; the transient field stays null when the
        /// constructor picked the shared instance.
        /// </summary>
        public ISwitchRound Instance { get { return IsSingleton ? switchRoundSingleton : switchRoundTransient; } }
        /// <summary>IsSingleton DependencyProperty</summary>
        public static readonly DependencyProperty IsSingletonProperty = DependencyProperty.Register("IsSingleton", typeof(bool), typeof(SwitchRound_Generic), new PropertyMetadata(false));
        /// <summary>LiveUpdate DependencyProperty, default true</summary>
        public static readonly DependencyProperty LiveUpdateProperty = DependencyProperty.Register("LiveUpdate", typeof(bool), typeof(SwitchRound_Generic), new PropertyMetadata(true));

        static SwitchRound_Generic()
        {
            distributionFunction = Dispaccio.Instance.CommonUseIntance.FindDistributionFunction("SwitchRound");
            switchRoundSingleton = Dispaccio.Instance.CommonUseIntance.CreateDistributionFunctionInstance<ISwitchRound>(distributionFunction);
        }

        public SwitchRound_Generic()
        {
            InitializeComponent();

            ISwitchRound instance;
            // Both dependency properties are read here, during construction, so the values they
            // hold at that moment decide the instance and its LiveUpdate; later changes to
            // LiveUpdate are not passed on to the instance.
            if (!IsSingleton)
            {
                instance = switchRoundTransient = Dispaccio.Instance.CommonUseIntance.CreateDistributionFunctionInstance<ISwitchRound>(distributionFunction);
            }
            else
            {
                instance = switchRoundSingleton;
            }

            instance.LiveUpdate = LiveUpdate;
            SwitchSquarePlaceholder.Content = instance;
        }

        public bool IsSingleton
        {
            get => (bool)GetValue(IsSingletonProperty);
            set => SetValue(IsSingletonProperty, value);
        }

        public bool LiveUpdate
        {
            get => (bool)GetValue(LiveUpdateProperty);
            set => SetValue(LiveUpdateProperty, value);
        }
    }
}
