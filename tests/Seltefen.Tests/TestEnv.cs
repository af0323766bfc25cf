/*
 * Sets up the shared test environment: the collection fixture points the configuration folder
 * variables at a temporary directory, static helpers poll conditions and rebuild the singleton
 * Dispaccio offline, and a base class pairs each test with its own simulator. The engine and
 * simulator must be stopped in Dispose, since Dispaccio is shared across tests. TestCommonUse
 * stands in for the user interface, recording alert texts and answering every prompt
 * affirmatively.
 */
using System;
using System.IO;
using Seltefen.Priv;
using Xunit;

namespace Seltefen.Tests
{
    /// <summary>Tests that use the library's single Dispaccio run one at a time, with its folders in a temporary directory.</summary>
    [CollectionDefinition("Dispaccio")]
    public class DispaccioCollection : ICollectionFixture<TestEnv>
    {
    }

    public class TestEnv
    {
        /// <summary>
        /// Static and built from a fresh Guid, so it is computed once per test process and differs
        /// between runs.
        /// </summary>
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "seltefen-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// As the collection fixture, this runs before the collection's tests, so code that reads
        /// these variables resolves its folders under Home.
        /// </summary>
        public TestEnv()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
            Environment.SetEnvironmentVariable("APPDATA", Home);
        }

        public static Dispaccio D => Dispaccio.Instance;

        /// <summary>Waits up to ms for the condition to hold.</summary>
        public static bool Eventually(Func<bool> condition, int ms = 5000)
        {
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            // Polls every 20 ms; with the default 5000 ms that is about 250 checks. The condition
            // is evaluated once more on return, so a late success still counts.
            while (!condition() && sw.ElapsedMilliseconds < ms)
                System.Threading.Thread.Sleep(20);
            return condition();
        }

        /// <summary>The model of the offline firmware, built again.</summary>
        public static Dispaccio Offline()
        {
            // Communication is stopped and the port closed before Init, so the reinitialized
            // instance starts without an open connection left by an earlier test.
            D.MotoreComunicazione?.ComunicationStop(true);
            D.MotoreComunicazione?.PortClose();
            if (D.ViewModelOneInstance != null)
            {
                // Clearing the firmware and read mask first means Init does not see state from a
                // previous test.
                D.ViewModelOneInstance.FirmManager.FirmwareInUse = null;
                D.ViewModelOneInstance.FirmManager.MaskRead = null;
            }
            D.Init();
            return D;
        }
    }
}

namespace Seltefen.Tests
{
    /// <summary>Tests against a simulated unit of their own, started offline, with the engine stopped afterwards.</summary>
    public abstract class SimulatedUnitTests : IDisposable
    {
        protected readonly UnitSimulator.Simulator sim = new UnitSimulator.Simulator();
        /// <summary>
        /// Field initializers run before the constructor body, so Offline resets Dispaccio before
        /// the simulator is started.
        /// </summary>
        protected readonly Dispaccio d = TestEnv.Offline();
        protected readonly MotoreComunicazione engine;

        protected SimulatedUnitTests()
        {
            sim.Start(0);
            // Read after Offline, so it is the engine that exists after Init.
            engine = d.MotoreComunicazione;
        }

        public virtual void Dispose()
        {
            // Teardown order mirrors setup: the engine is stopped and its port closed before the
            // simulator it talks to goes away.
            engine.ComunicationStop(true);
            engine.PortClose();
            sim.Stop();
        }

        /// <summary>
        /// Only meaningful after Start, which is when the simulator's port is read.
        /// </summary>
        protected string Port => "tcp://127.0.0.1:" + sim.Port;
    }

    /// <summary>The user interface bridge as a test sees it: it records the alerts and confirms every request.</summary>
    internal class TestCommonUse : CommonUse
    {
        public readonly System.Collections.Generic.List<string> Alerts = new System.Collections.Generic.List<string>();

        public override void AlertMSGShow(string text, bool closeButton) => Alerts.Add(text);
        public override bool RequestConfirmMSGShow(string text) => true;
        /// <summary>
        /// Unlike the one-argument overload, this one also records the text.
        /// </summary>
        public override bool RequestConfirmMSGShow(string text, int btnType) { Alerts.Add(text); return true; }
        public override int RequestConfirmCancelMSGShow(string text) => 1;
        /// <summary>
        /// A null parameter adds a null entry to Alerts.
        /// </summary>
        public override void ExecuteCommand(object parametro) => Alerts.Add(parametro?.ToString());
        public override T CreateDistributionFunctionInstance<T>(Models.DistributionFunction distributionFunction) => default(T);
        public override Models.DistributionFunction FindDistributionFunction(string funcCode) => null;
        public override void OpenFormDialog(string formName) { }
        public override void CloseWindow(string formName) { }
        public override void CloseWindow(string formName, string risultato) { }
        public override void CloseSoftware() { }
        public override void FocusMain() { }
        public override void SetMainWindowTitle() { }
        public override void RefreshMainWindow(bool forced) { }
        public override void RefreshWindow(string wName, bool forced) { }
        public override void CreatePath() { }
        /// <summary>
        /// Returns the input string unchanged rather than a color.
        /// </summary>
        public override object GetColorFromARGB(string argb) => argb;
        public override void PlayBeep(int freq, int duration) { }
        public override bool CheckBatteryForUpdate() => true;
        public override void AlertMSGClose() { }
        public override bool RequestConfirmMSGTableShow(string text, System.Data.DataTable dt, int btnType) => true;
        public override void MessageProgressShow(string text, bool closeButton, int progMax) { }
        public override void MessageProgressUpdate(string text, bool closeButton, int progVal) { }
        public override void UpdateMSGShow() { }
        public override void UpdateMSGClose() { }
        public override void RequestPressureReading() { }
        public override void UnlokCode(string c, string v, EnumUserLevel toGo) { }
        public override void BindingsSetLoopMessage() { }
        public override void BindingsClear(object v) { }
    }
}
