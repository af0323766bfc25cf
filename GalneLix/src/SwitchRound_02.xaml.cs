/*
 * Keeps a set of indicator rectangles in step with paired on/off parameters read from Dispaccio,
 * showing each light as steady on, off, or blinking fast or slow, and sends a command when the top
 * overlay is clicked. LEDStatusCheck is the one place that reads the parameter pairs and sets
 * rectangle visibility. It runs that work on the UI thread through the dispatcher, then starts or
 * stops the shared thread-pool timer depending on whether any light is blinking. The timer
 * callback advances a slow-blink counter and calls LEDStatusCheck again, so each tick is one blink
 * step. Parameter change events are subscribed only while the control is visible and restart the
 * timer; hiding the control disposes the timer and unsubscribes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Models;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per SwitchRound_02.xaml
    /// </summary>
    public partial class SwitchRound_02 : System.Windows.Controls.UserControl, ISwitchRound, INotifyPropertyChanged
    {
        /// <summary>
        /// Thread-pool timer that drives blink steps; it is null while hidden and is created,
        /// rescheduled or parked with an infinite period by LEDStatusCheck and LED_OnChange.
        /// </summary>
        private Timer TTimer;
        /// <summary>
        /// TTimer is created, changed and disposed only under timerLock, so a tick or a parameter
        /// event never meets a timer that hiding has disposed. A new timer is created only while
        /// shown is true, so none is left running after the control was hidden.
        /// </summary>
        private readonly object timerLock = new object();
        private bool shown;
        /// <summary>
        /// timeSlow is true on only one tick in four: timeSlowCount runs 1, 2, 3, 4, and on
        /// exceeding timeSlowMax (3) it resets to 0 and raises timeSlow, so slow lights toggle
        /// every 4 × 150 = 600 ms while fast ones toggle every 150 ms.
        /// </summary>
        private bool timeSlow = false;
        private int timeSlowCount = 0;
        private const int timeSlowMax = 3;
        /// <summary>
        /// Set during a scan when any light is blinking, then read after the scan to decide whether
        /// the timer keeps running.
        /// </summary>
        private bool enableTimer;
        /// <summary>
        /// Timer period in milliseconds, which is one fast-blink step.
        /// </summary>
        private const int timerTime = 150;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fills by role: reserve is LED_1, the quarters LED_2 to LED_5, fuel LED_6, fault LED_7,
        /// backlight LED_8; blinking changes only Visibility, so a fill set here survives blinking.
        /// </summary>
        public Brush LedReserve { get { return LED_1.Fill; } set { LED_1.Fill = value; } }
        public Brush LedOneQuarter { get { return LED_2.Fill; } set { LED_2.Fill = value; } }
        public Brush LedTwoQuarters { get { return LED_3.Fill; } set { LED_3.Fill = value; } }
        public Brush LedThreeQuarters { get { return LED_4.Fill; } set { LED_4.Fill = value; } }
        public Brush LedFourQuarters { get { return LED_5.Fill; } set { LED_5.Fill = value; } }
        public Brush LedPetrol { get { return LED_6.Fill; } set { LED_6.Fill = value; } }
        public Brush LedError { get { return LED_7.Fill; } set { LED_7.Fill = value; } }
        public Brush LedBacklight { get { return LED_8.Fill; } set { LED_8.Fill = value; } }

        public FrameworkElement SwitchUI { get { return this; } }
        public string DefaultLightSensor { get { return "1000"; } }
        public string DefaultBuzzer { get { return "0400"; } }
        public bool LiveUpdate
        {
            get { return liveUpdate; }
            set
            {
                // Only a real change triggers a rescan, which switches the display between live
                // and all-visible at once; PropertyChanged then carries the name LiveUpdate
                // through CallerMemberName.
                if (value != liveUpdate)
                {
                    liveUpdate = value;
                    LEDStatusCheck();
                    OnPropertyChanged();
                }
            }
        }
        private bool liveUpdate = true;

        /// <summary>
        /// Current state per LED name; each name plus the suffix _0 or _1 gives the parameter names
        /// read from the view model.
        /// </summary>
        private Dictionary<string, LedStatusEnum> LedList = new Dictionary<string, LedStatusEnum>();
        /// <summary>
        /// LED_BACK exists only here and not in LedList, so the scan never touches the backlight;
        /// only LED_OnChange does: the mask-off branch hides it and the mask-on branch shows it.
        /// </summary>
        private Dictionary<string, Rectangle> LedRectangle = new Dictionary<string, Rectangle>();

        public SwitchRound_02()
        {
            InitializeComponent();

            LedList.Add("LED_BEN", LedStatusEnum.Off);
            LedList.Add("LED_DIAG", LedStatusEnum.Off);
            LedList.Add("LED_RIS", LedStatusEnum.Off);
            LedList.Add("LED_1_4", LedStatusEnum.Off);
            LedList.Add("LED_2_4", LedStatusEnum.Off);
            LedList.Add("LED_3_4", LedStatusEnum.Off);
            LedList.Add("LED_4_4", LedStatusEnum.Off);

            LedRectangle.Add("LED_BEN", LED_6);
            LedRectangle.Add("LED_DIAG", LED_7);
            LedRectangle.Add("LED_RIS", LED_1);
            LedRectangle.Add("LED_1_4", LED_2);
            LedRectangle.Add("LED_2_4", LED_3);
            LedRectangle.Add("LED_3_4", LED_4);
            LedRectangle.Add("LED_4_4", LED_5);
            LedRectangle.Add("LED_BACK", LED_8);


            // In the designer the control returns before starting a timer or reading any Dispaccio
            // parameter.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (TTimer == null)
            {
                // The first tick is set 1500 ms out, but the LEDStatusCheck call below already
                // reschedules it to 150 ms if a light is blinking, or parks it if none is.
                TTimer = new Timer(LEDTimerExpired, null, 1500, timerTime);
            }
            else
            {
                TTimer.Change(timerTime, timerTime);
            }

            LEDStatusCheck();
        }

        /// <summary>
        /// Runs on a thread-pool thread; LEDStatusCheck moves the visual work onto the dispatcher.
        /// </summary>
        private void LEDTimerExpired(object stateInfo)
        {
            timeSlowCount++;
            timeSlow = false;
            if (timeSlowCount > timeSlowMax)
            {
                timeSlowCount = 0;
                timeSlow = true;
            }

            LEDStatusCheck();
        }

        /// <summary>
        /// Each += in the shown branch has a matching -= in the hidden branch, and a pair added to
        /// one list must be added to the other or a hidden control keeps receiving events. The BUZ
        /// pair is subscribed although LedList has no LED_BUZ entry, so its changes can only
        /// restart the timer.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                lock (timerLock) shown = true;
                LEDStatusCheck();

                Dispaccio.Instance.ViewModelOneInstance.LED_BEN_0.OnChange += LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_BEN_1.OnChange += LED_OnChange;

                Dispaccio.Instance.ViewModelOneInstance.LED_DIAG_0.OnChange += LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_DIAG_1.OnChange += LED_OnChange;

                Dispaccio.Instance.ViewModelOneInstance.LED_RIS_0.OnChange += LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_RIS_1.OnChange += LED_OnChange;

                Dispaccio.Instance.ViewModelOneInstance.LED_1_4_0.OnChange += LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_1_4_1.OnChange += LED_OnChange;

                Dispaccio.Instance.ViewModelOneInstance.LED_2_4_0.OnChange += LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_2_4_1.OnChange += LED_OnChange;

                Dispaccio.Instance.ViewModelOneInstance.LED_3_4_0.OnChange += LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_3_4_1.OnChange += LED_OnChange;

                Dispaccio.Instance.ViewModelOneInstance.LED_4_4_0.OnChange += LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_4_4_1.OnChange += LED_OnChange;

                Dispaccio.Instance.ViewModelOneInstance.LED_BUZ_0.OnChange += LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_BUZ_1.OnChange += LED_OnChange;
            }
            else
            {
                // The timer is disposed rather than paused, so after the control is shown again
                // LEDStatusCheck creates a new one only if something blinks.
                lock (timerLock)
                {
                    shown = false;
                    if (TTimer != null)
                    {
                        TTimer.Dispose();
                        TTimer = null;
                    }
                }
                Dispaccio.Instance.ViewModelOneInstance.LED_BEN_0.OnChange -= LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_BEN_1.OnChange -= LED_OnChange;

                Dispaccio.Instance.ViewModelOneInstance.LED_DIAG_0.OnChange -= LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_DIAG_1.OnChange -= LED_OnChange;

                Dispaccio.Instance.ViewModelOneInstance.LED_RIS_0.OnChange -= LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_RIS_1.OnChange -= LED_OnChange;

                Dispaccio.Instance.ViewModelOneInstance.LED_1_4_0.OnChange -= LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_1_4_1.OnChange -= LED_OnChange;

                Dispaccio.Instance.ViewModelOneInstance.LED_2_4_0.OnChange -= LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_2_4_1.OnChange -= LED_OnChange;

                Dispaccio.Instance.ViewModelOneInstance.LED_3_4_0.OnChange -= LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_3_4_1.OnChange -= LED_OnChange;

                Dispaccio.Instance.ViewModelOneInstance.LED_4_4_0.OnChange -= LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_4_4_1.OnChange -= LED_OnChange;

                Dispaccio.Instance.ViewModelOneInstance.LED_BUZ_0.OnChange -= LED_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.LED_BUZ_1.OnChange -= LED_OnChange;
            }
        }

        /// <summary>
        /// Handles a change on one bit of a pair. With VK_MASK set and live updates on, it strips
        /// the two-character suffix to find the pair: LED_RIS_1 gives LED_RIS, so LED_RIS_0 and
        /// LED_RIS_1 are read. If either bit is set, it starts or restarts the timer and the next
        /// tick's scan applies the new state; nothing is redrawn here.
        /// </summary>
        private void LED_OnChange(object sender, System.EventArgs e)
        {
            Parametro p = (Parametro)sender;
            if (p.ParameterName != string.Empty)
            {
                if (Dispaccio.Instance.ViewModelOneInstance.VK_MASK.ValueBool)
                {
                    // The backlight hidden by the mask-off branch comes back with the mask.
                    this.Dispatcher.Invoke(() => LED_8.Visibility = Visibility.Visible);

                    if (LiveUpdate)
                    {
                        string led = p.ParameterName.Substring(0, p.ParameterName.Length - 2);
                        Parametro led0 = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(led + "_0");
                        Parametro led1 = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(led + "_1");
                        if(led0.ValueBool || led1.ValueBool)
                        {
                            //If timer is disabled enable it in order to manage led blink
                            lock (timerLock)
                            if (TTimer == null)
                            {
                                if (shown) TTimer = new Timer(LEDTimerExpired, null, timerTime, timerTime);
                            }
                            else
                            {
                                TTimer.Change(timerTime, timerTime);
                            }
                        }                        
                    }
                }
                else
                {
                    // With the mask cleared, every tracked state is set to Off and every
                    // rectangle, backlight included, is hidden.
                    for (int i = 0; i < LedList.Count; i++)
                    {
                        string name = LedList.ElementAt(i).Key;
                        LedList[name] = LedStatusEnum.Off;
                    }

                    // Invoke runs the loop synchronously on the control's UI thread, because WPF
                    // elements may only be changed on their owning thread.
                    this.Dispatcher.Invoke(() =>
                    {
                        for (int i = 0; i < LedRectangle.Count; i++)
                        {
                            string name = LedRectangle.ElementAt(i).Key;
                            LedRectangle[name].Visibility = Visibility.Hidden;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Maps each pair of bits to a state: both set is steady on, both clear is off, only _0 is
        /// a fast blink toggled on every call, and only _1 is a slow blink toggled on calls where
        /// timeSlow is true. Because toggling happens per call, any extra call, such as one from
        /// LiveUpdate or a visibility change, also advances fast blinkers by one step. With
        /// checkLED false no parameters are read and only the stored states are checked for a
        /// blinker.
        /// </summary>
        private void LEDStatusCheck(bool checkLED = true)
        {
            // reset timer activation
            enableTimer = false;
            // Invoke blocks until the scan is done, so enableTimer is final when the timer code
            // below reads it.
            this.Dispatcher.Invoke(() =>
            {
                int ledListCount = LedList.Count;
                for (int it = 0; it < ledListCount; it++)
                {
                    string name = LedList.ElementAt(it).Key;

                    // check defaults; with live updates on and VK_MASK clear the bits are not
                    // read, so the states the mask-off branch turned off stay off
                    if (checkLED && (!LiveUpdate || Dispaccio.Instance.ViewModelOneInstance.VK_MASK.ValueBool))
                    {
                        Parametro led0 = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(name + "_0");
                        Parametro led1 = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(name + "_1");

                        if (led0.ValueBool && led1.ValueBool)
                        {
                            LedList[name] = LedStatusEnum.On;

                            // set color on
                            LedRectangle[name].Visibility = Visibility.Visible;
                        }
                        else if (!led0.ValueBool && !led1.ValueBool)
                        {
                            LedList[name] = LedStatusEnum.Off;

                            // set color off
                            if (LiveUpdate)
                            {
                                LedRectangle[name].Visibility = Visibility.Hidden;
                            }
                        }
                        else if (led0.ValueBool && !led1.ValueBool)
                        {
                            LedList[name] = LedStatusEnum.HighSpeed;
                            if (LiveUpdate)
                            {
                                LedRectangle[name].Visibility = (LedRectangle[name].Visibility == Visibility.Visible) ? Visibility.Hidden : Visibility.Visible;
                            }
                        }
                        else if (!led0.ValueBool && led1.ValueBool)
                        {
                            LedList[name] = LedStatusEnum.LowSpeed;
                            if (LiveUpdate && timeSlow)
                            {
                                LedRectangle[name].Visibility = (LedRectangle[name].Visibility == Visibility.Visible) ? Visibility.Hidden : Visibility.Visible;
                            }
                        }

                        // With live updates off, every light is forced visible after its state is
                        // recorded, so LedList still tracks blinking and the timer keeps running.
                        if (!LiveUpdate)
                        {
                            LedRectangle[name].Visibility = Visibility.Visible;
                        }
                    }

                    // Only the two blink states need the timer; with checkLED false one such light
                    // is enough, so the loop stops at it.
                    if (LedList[name] != LedStatusEnum.Off && (LedList[name] != LedStatusEnum.On))
                    {
                        // anable timer
                        enableTimer = true;

                        // if is enought
                        if (!checkLED)
                        {
                            break;
                        }
                    }
                }
            });


            // Change(150, 150) restarts the period from now, while an infinite Change stops callbacks
            // but keeps the timer for reuse, so a display with only steady lights costs no ticks.
            lock (timerLock)
            if (TTimer != null)
            {
                if (enableTimer)
                {
                    // change calling period of timer
                    TTimer.Change(timerTime, timerTime);
                }
                else
                {
                    //disable timer activation
                    TTimer.Change(Timeout.Infinite, Timeout.Infinite);

                }
            }
            else
            {
                if (enableTimer && shown)
                {
                    //enable timer activation
                    TTimer = new Timer(LEDTimerExpired, null, timerTime, timerTime);
                }
            }
        }

        /// <summary>
        /// Off and On are steady; HighSpeed toggles on every 150 ms tick and LowSpeed on every
        /// fourth tick.
        /// </summary>
        private enum LedStatusEnum
        {
            Off,
            On,
            HighSpeed,
            LowSpeed
        }

        /// <summary>
        /// The transparent overlay above the backlight catches the click. The command runs on a new
        /// background STA thread so the UI thread does not wait for it, and the thread does not
        /// keep the process alive at shutdown.
        /// </summary>
        private void LED_8_Top_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                SwitchClick();
            }));
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        private void SwitchClick()
        {

            // send to server
            Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=SWITCHGASREQUEST");
        }

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
