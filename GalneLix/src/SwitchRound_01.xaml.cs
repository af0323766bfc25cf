/*
 * Drives the indicator rectangles of a round switch from two-bit status parameters in
 * Dispaccio.Instance.ViewModelOneInstance, and turns clicks on the top rectangle into a
 * fuel-switch command. Each LED name maps to a pair of parameters, NAME_0 and NAME_1, whose
 * combination selects off, steady, fast blink or slow blink. A System.Threading.Timer ticking
 * every 150 ms calls LEDStatusCheck, which re-reads every pair on the UI thread and toggles
 * Visibility for blinking LEDs. It then restarts the timer or stops it, depending on whether any
 * LED still blinks. Parameter change events are subscribed only while the control is visible; they
 * restart the timer when a pair turns on and hide everything when VK_MASK is false.
 */
using Seltefen;
using Seltefen.Priv;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GalneLix
{
    /// <summary>
    /// SwitchRound_01.xaml
    /// </summary>
    public partial class SwitchRound_01 : UserControl, ISwitchRound, ISwitch, INotifyPropertyChanged
    {
        #region Dichiarazione Variabili di Classe

        /// <summary>
        /// The timer callback runs on a thread-pool thread, not the UI thread, so every rectangle
        /// change goes through Dispatcher.Invoke. Null means no timer exists, for example after the
        /// control was hidden.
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
        /// Slow-blink gate: LEDTimerExpired sets it true on one tick out of every timeSlowMax + 1
        /// and false on all others.
        /// </summary>
        private bool timeSlow;
        private int timeSlowCount;
        private const int timeSlowMax = 3;

        /// <summary>
        /// Set inside LEDStatusCheck when any LED is in a blinking state; it decides whether the
        /// timer keeps running.
        /// </summary>
        private bool enableTimer = false;
        /// <summary>
        /// Timer period and first delay in milliseconds. Fast-blinking LEDs toggle once per tick,
        /// so each on or off phase lasts 150 ms.
        /// </summary>
        private const int timerTime = 150;

        /// <summary>
        /// Decoded state of a bit pair: both bits set gives On, neither gives Off, only _0 gives
        /// HighSpeed, and only _1 gives LowSpeed.
        /// </summary>
        private enum LedStatusEnum
        {
            Off = 0,
            On = 1,
            HighSpeed = 2,
            LowSpeed = 3,
        }

        /// <summary>
        /// Last decoded state per LED, keyed by the parameter base name without its _0/_1 suffix.
        /// </summary>
        private Dictionary<string, LedStatusEnum> LedList = new Dictionary<string, LedStatusEnum>();
        /// <summary>
        /// Rectangle that each base name drives. LED_BACK appears here but not in LedList, so
        /// LEDStatusCheck never changes the backlight's visibility; only LED_OnChange does: its
        /// hide-all loop hides it, and a change seen with VK_MASK set shows it again.
        /// </summary>
        private Dictionary<string, Rectangle> LedRectangle = new Dictionary<string, Rectangle>();

        #endregion

        #region Dichiarazione Proprietà

        /// <summary>
        /// The brush properties set only Fill, while blinking works through Visibility, so
        /// recolouring an LED leaves its blink state unchanged.
        /// </summary>
        public Brush LedReserve // Riserva
        {
            get => LED_1.Fill;
            set => LED_1.Fill = value;
        }
        public Brush LedOneQuarter // 1/4
        {
            get => LED_2.Fill;
            set => LED_2.Fill = value;
        }
        public Brush LedTwoQuarters // 2/4
        {
            get => LED_3.Fill;
            set => LED_3.Fill = value;
        }
        public Brush LedThreeQuarters // 3/4
        {
            get => LED_4.Fill;
            set => LED_4.Fill = value;
        }
        public Brush LedFourQuarters // 4/4
        {
            get => LED_5.Fill;
            set => LED_5.Fill = value;
        }
        public Brush LedPetrol // Benzina
        {
            get => LED_6.Fill;
            set => LED_6.Fill = value;
        }
        public Brush LedError // Errore
        {
            get => LED_7.Fill;
            set => LED_7.Fill = value;
        }
        public Brush LedBacklight
        {
            get => LED_8.Fill;
            set => LED_8.Fill = value;
        }

        /// <summary>
        /// Returns the control itself, so callers can host it as a plain FrameworkElement.
        /// </summary>
        public FrameworkElement SwitchUI => this; // FrameworkElement è la classe da cui deriva UserControl

        public string DefaultLightSensor => "1000";

        public string DefaultBuzzer => "0400";

        public event PropertyChangedEventHandler PropertyChanged;

        private bool liveUpdate = true;

        /// <summary>
        /// Setting false makes LEDStatusCheck force every LedList rectangle visible and stop blink
        /// toggling. The setter refreshes the LEDs and raises PropertyChanged only when the value
        /// actually changes.
        /// </summary>
        public bool LiveUpdate
        {
            get => liveUpdate;
            set
            {
                if (value != liveUpdate)
                {
                    liveUpdate = value;
                    LEDStatusCheck();
                    OnPropertyChanged();
                }
            }
        }

        #endregion

        #region Costruttore

        /// <summary>
        /// Both dictionaries are filled before the design-mode check, so the designer gets the maps
        /// but never touches Dispaccio and never starts the timer.
        /// </summary>
        public SwitchRound_01()
        {
            InitializeComponent();

            // Inizilaizzo il dizionario dei LED
            LedList.Add("LED_BEN", LedStatusEnum.Off);
            LedList.Add("LED_DIAG", LedStatusEnum.Off);
            LedList.Add("LED_RIS", LedStatusEnum.Off);
            LedList.Add("LED_1_4", LedStatusEnum.Off);
            LedList.Add("LED_2_4", LedStatusEnum.Off);
            LedList.Add("LED_3_4", LedStatusEnum.Off);
            LedList.Add("LED_4_4", LedStatusEnum.Off);

            // Inizilaizzo il dizionario dei rettangoli che rappresentano i LED
            LedRectangle.Add("LED_BEN", LED_6);
            LedRectangle.Add("LED_DIAG", LED_7);
            LedRectangle.Add("LED_RIS", LED_1);
            LedRectangle.Add("LED_1_4", LED_2);
            LedRectangle.Add("LED_2_4", LED_3);
            LedRectangle.Add("LED_3_4", LED_4);
            LedRectangle.Add("LED_4_4", LED_5);
            LedRectangle.Add("LED_BACK", LED_8);

            if (DesignerProperties.GetIsInDesignMode(this)) return;

            // Creazione del timer
            if (TTimer == null)
            {
                // TTimer is always null in a new instance, so this branch runs. The first tick
                // comes after 1500 ms, and later ticks come every 150 ms.
                TTimer = new Timer(LEDTimerExpired, null, 1500, timerTime);
            }
            else
            {
                TTimer.Change(timerTime, timerTime);
            }

            // Called directly here, on the UI thread, so the LEDs show their current state before
            // the first tick.
            LEDStatusCheck();
        }

        #endregion

        /// <summary>
        /// Worked example: timeSlowCount goes 1, 2, 3, then 4 exceeds timeSlowMax, so it resets to
        /// 0 and timeSlow is true for that tick only. LowSpeed LEDs therefore toggle every fourth
        /// tick, about every 600 ms, against 150 ms for HighSpeed.
        /// </summary>
        private void LEDTimerExpired(Object stateInfo)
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

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Handlers are added on show and removed on hide, so repeated show/hide cycles never
            // attach LED_OnChange twice. On hide the timer is disposed; on show, LEDStatusCheck
            // recreates it if something blinks.
            if ((bool)e.NewValue)
            {
                // Quando il controllo diventa visibile, aggiorno subito la UI
                lock (timerLock) shown = true;
                LEDStatusCheck();

                // Registrazione dell'evento del vettore di LED (quando un LED cambia esegue il metodo LED_OnChange)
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
                // Se il controllo è diventato non-visibile, elimino il timer
                lock (timerLock)
                {
                    shown = false;
                    if (TTimer != null)
                    {
                        TTimer.Dispose();
                        TTimer = null;
                    }
                }

                // Quando il controllo diventa non-visibile, rimuovo l'evento sul vettore dei LED,
                // che aggiorna la UI quando un qualunque LED cambia stato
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
        /// Runs on whatever thread raises the parameter's OnChange event, so UI work is sent
        /// through Dispatcher.Invoke. It never redraws an LED directly; it only restarts the timer,
        /// whose next tick redraws everything.
        /// </summary>
        private void LED_OnChange(object sender, EventArgs e)
        {
            // Quando c'è stato un cambio di stato dei LED:
            // 1) Ottengo il nome del parametro aggiornato
            Parametro ParamAggiornato = (Parametro)sender;
            // A parameter with an empty name cannot be mapped to a bit pair, so it is ignored.
            if (ParamAggiornato.ParameterName == string.Empty) return;

            if (Dispaccio.Instance.ViewModelOneInstance.VK_MASK.ValueBool)
            {
                // La retroilluminazione spenta fuori maschera torna visibile con la maschera
                Dispatcher.Invoke(() => LED_8.Visibility = Visibility.Visible);

                // 2) Effettuo la verifica di quale LED effettivamente è cambiato di stato:
                // si può capire dal nome, poichè il vettore è composto da due bit (es.: LED_BEN_0 e LED_BEN_1),
                // quindi è sufficiente togliere da 'ParamAggiornato.ParameterName' gli ultimi 2 caratteri che
                // istruiscono il numero di elemento all'interno del vettore (es.: LED_BEN_0 --> LED_BEN)

                if (LiveUpdate)
                {
                    // Example: LED_BEN_1 becomes LED_BEN. The LED_BUZ bits are subscribed too, but
                    // LED_BUZ has no rectangle, so they can only restart the timer here.
                    string LedStatusName = ParamAggiornato.ParameterName.Substring(0, ParamAggiornato.ParameterName.Length - 2);

                    Parametro Par_0 = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(LedStatusName + "_0");
                    Parametro Par_1 = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(LedStatusName + "_1");
                    // When either bit is set, the timer is created or restarted so that a tick 150
                    // ms later decodes the new state. When both bits are clear, nothing is done in
                    // this method.
                    if (Par_0.ValueBool || Par_1.ValueBool)
                    {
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
                // Spengo tutti i LED, poichè non sono su maschera
                for (int i = 0; i < LedList.Count; i++)
                {
                    // The dictionary is walked by index with ElementAt rather than foreach,
                    // because assigning a value through the indexer during a foreach enumeration
                    // invalidates that enumerator.
                    LedList[LedList.ElementAt(i).Key] = LedStatusEnum.Off;
                }

                // Forzo lo spegnimento dei LED nella UI
                Dispatcher.Invoke(() =>
                {
                    // Hidden keeps each rectangle's layout space. This loop also hides LED_8, the
                    // backlight.
                    for (int i = 0; i < LedRectangle.Count; i++)
                    {
                        LedRectangle[LedRectangle.ElementAt(i).Key].Visibility = Visibility.Hidden;
                    }
                });
            }
        }

        /// <summary>
        /// Verifica lo stato dei LED e aggiorna la UI
        /// </summary>
        /// <param name="checkLED">Se true verifica lo stato dei LED e aggiorna la UI, se false si limita ad aggiornare la UI con lo stato corrente senza verificare i parametri</param>
        private void LEDStatusCheck(bool checkLED = true)
        {
            // Reset before the scan; the lambda below sets it again if any LED still blinks.
            enableTimer = false;

            // Dispatcher.Invoke waits for the lambda to finish, so enableTimer already holds the
            // scan result when it is read after this call.
            Dispatcher.Invoke(() =>
            {
                for (int i = 0, l = LedList.Count; i < l; i++)
                {
                    string LedStatusName = LedList.ElementAt(i).Key;

                    // When checkLED is false, or with LiveUpdate on while VK_MASK is clear, the
                    // parameters are not read, so the states LED_OnChange turned off stay off. The
                    // loop then only looks through the stored states for a blinking LED, and with
                    // checkLED false stops at the first one found.
                    if (checkLED && (!LiveUpdate || Dispaccio.Instance.ViewModelOneInstance.VK_MASK.ValueBool))
                    {
                        // 1) Effettuo la verifica dello stato attuale dei LED
                        Parametro Par_0 = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(LedStatusName + "_0");
                        Parametro Par_1 = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(LedStatusName + "_1");
                        if (Par_0.ValueBool && Par_1.ValueBool)
                        {
                            LedList[LedStatusName] = LedStatusEnum.On;
                            LedRectangle[LedStatusName].Visibility = Visibility.Visible;
                        }
                        else if (!Par_0.ValueBool && !Par_1.ValueBool)
                        {
                            LedList[LedStatusName] = LedStatusEnum.Off;
                            if (LiveUpdate) LedRectangle[LedStatusName].Visibility = Visibility.Hidden;
                        }
                        else if (Par_0.ValueBool && !Par_1.ValueBool)
                        {
                            LedList[LedStatusName] = LedStatusEnum.HighSpeed;
                            // HighSpeed toggles on every call, so each 150 ms tick flips the
                            // rectangle.
                            if (LiveUpdate) LedRectangle[LedStatusName].Visibility = LedRectangle[LedStatusName].Visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible;
                        }
                        else if (!Par_0.ValueBool && Par_1.ValueBool)
                        {
                            LedList[LedStatusName] = LedStatusEnum.LowSpeed;
                            // LowSpeed flips only on the ticks where timeSlow is true.
                            if (LiveUpdate && timeSlow) LedRectangle[LedStatusName].Visibility = LedRectangle[LedStatusName].Visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible;
                        }
                        // Runs after the decode, so with LiveUpdate off every LED stays visible
                        // whatever its bits, while its decoded state is still stored.
                        if(!LiveUpdate) LedRectangle[LedStatusName].Visibility = Visibility.Visible;
                    }

                    // 4) Controllo se c'è almeno un LED che richiede il lampeggio (quindi che non è fisso)
                    if (LedList[LedStatusName] != LedStatusEnum.Off && LedList[LedStatusName] != LedStatusEnum.On)
                    {
                        enableTimer = true;
                        // Se un solo LED richiede il lampeggio ho finito di verificare i LED
                        if (!checkLED) break;
                    }
                }
            });

            // Change with 150/150 restarts the countdown, and an infinite Change suspends the timer without
            // disposing it. Because this runs from the tick itself, a blinking LED keeps the timer
            // alive and a fully steady panel stops it.
            lock (timerLock)
            if (TTimer != null)
            {
                // Se il timer esiste già:
                if (enableTimer)
                {
                    // - se è richiesto un lampeggio, faccio ripartire il timer
                    TTimer.Change(timerTime, timerTime);
                }
                else
                {
                    //- se non ci sono led a lampeggio o non ci sono allarmi, fermo il timer
                    TTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
            else
            {
                if (enableTimer && shown)
                {
                    // Se non esiste ancora un timer ed è richiesto un lampeggio, allora lo creo
                    TTimer = new Timer(LEDTimerExpired, null, timerTime, timerTime);
                }
            }
        }

        /// <summary>
        /// The command runs on a separate background STA thread, so ExecuteCommand never blocks the
        /// UI thread. IsBackground lets the process exit even if the call is still running.
        /// </summary>
        private void LED_8_Top_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Thread t = new Thread(() => SwitchClick());
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
        }

        private void SwitchClick()
        {
            // Asks the device to switch fuel. The LEDs change only when the resulting parameter
            // updates come back through LED_OnChange.
            Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=SWITCHGASREQUEST");
        }
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so LiveUpdate raises
        /// PropertyChanged for "LiveUpdate" without spelling it out.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
