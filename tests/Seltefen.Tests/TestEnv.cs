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
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "seltefen-tests-" + Guid.NewGuid().ToString("N"));

        public TestEnv()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
            Environment.SetEnvironmentVariable("APPDATA", Home);
        }

        public static Dispaccio D => Dispaccio.Instance;

        /// <summary>The model of the offline firmware, built again.</summary>
        public static Dispaccio Offline()
        {
            D.MotoreComunicazione?.ComunicationStop(true);
            D.MotoreComunicazione?.PortClose();
            if (D.ViewModelOneInstance != null)
                D.ViewModelOneInstance.FirmManager.FirmwareInUse = null;
            D.Init();
            return D;
        }
    }
}
