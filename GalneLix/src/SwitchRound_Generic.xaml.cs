/*
 * Hosts whichever ISwitchRound implementation is configured under the SwitchRound distribution
 * function, either one instance shared by all hosts or a new one per host. The static constructor
 * resolves the function and builds the shared instance once per app domain, before the first host
 * exists. Each host's constructor then picks an instance by IsSingleton, copies LiveUpdate onto it
 * and places it in SwitchSquarePlaceholder; a later change of either property, such as a value set
 * in markup, does the same again.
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
        public static readonly DependencyProperty IsSingletonProperty = DependencyProperty.Register("IsSingleton", typeof(bool), typeof(SwitchRound_Generic), new PropertyMetadata(false, PropertyChangedAfterConstructor));
        /// <summary>LiveUpdate DependencyProperty, default true</summary>
        public static readonly DependencyProperty LiveUpdateProperty = DependencyProperty.Register("LiveUpdate", typeof(bool), typeof(SwitchRound_Generic), new PropertyMetadata(true, PropertyChangedAfterConstructor));

        /// <summary>
        /// Markup sets the properties after the constructor has placed an instance, so a change
        /// places the instance that IsSingleton now selects and gives it LiveUpdate.
        /// </summary>
        private static void PropertyChangedAfterConstructor(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SwitchRound_Generic host = (SwitchRound_Generic)d;
            host.Instance.LiveUpdate = host.LiveUpdate;
            host.SwitchSquarePlaceholder.Content = host.Instance;
        }

        static SwitchRound_Generic()
        {
            distributionFunction = Dispaccio.Instance.CommonUseIntance.FindDistributionFunction("SwitchRound");
            switchRoundSingleton = Dispaccio.Instance.CommonUseIntance.CreateDistributionFunctionInstance<ISwitchRound>(distributionFunction);
        }

        public SwitchRound_Generic()
        {
            InitializeComponent();

            ISwitchRound instance;
            // Both dependency properties are read here, during construction; values set later,
            // as markup does, go through PropertyChangedAfterConstructor.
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
