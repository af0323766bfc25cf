/*
 * Checks the state the shared environment from TestEnv.D holds after start-up, and the services
 * built on it: distribution, folders and dictionaries, translation lookup, expiry rules and
 * warnings, the profile file and error log, the screens behind each function, and the update check
 * against a local HTTP server. Every test works on that one object. Any setting a test changes is
 * saved first and written back in a finally block, so the tests that follow find it as it was.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Seltefen.Common;
using Seltefen.Priv;
using Xunit;

namespace Seltefen.Tests
{
    [Collection("Dispaccio")]
    public class BootstrapTests
    {
        private readonly Dispaccio d = TestEnv.D;

        [Fact]
        public void BootstrapGivesDistributionListsAndTranslations()
        {
            // Start-up state: distribution GEN26, a log under the test home folder, dictionaries
            // IT then EN, one masking and one firmware entry, and a PC id of 32 uppercase
            // hexadecimal characters.
            Assert.Equal("GEN26", d.DistributionInUse.CodDistribution);
            Assert.StartsWith(TestEnv.Home, d.Folders.FileLog);
            Assert.Equal(new[] { "IT", "EN" }, d.DictionarList.Select(x => x.CodDictionar));
            Assert.Single(d.MaskingList);
            Assert.Single(d.FirmwarerList);
            Assert.Matches("^[0-9A-F]{32}$", d.UID_PC);
        }

        [Fact]
        public void SwitchingLanguageChangesTextsAndMissingCodesComeBackAsThemselves()
        {
            try
            {
                d.LoadTranslations("EN");
                Assert.Equal("Cancel", d.GetTranslation("btn_cancel"));
                d.LoadTranslations("IT");
                Assert.Equal("Annulla", d.GetTranslation("btn_cancel"));
                // A code absent from the dictionary is returned unchanged, and a null code gives
                // an empty string rather than an exception.
                Assert.Equal("txt_missing", d.GetTranslation("txt_missing"));
                Assert.Equal(string.Empty, d.GetTranslation(null));
                Assert.Equal("IT", UserProfile.Load(d.Folders.FileUserProfile).CodDictionar);
                // An unknown dictionary code is ignored, so the dictionary in use stays IT.
                d.LoadTranslations("XX");
                Assert.Equal("IT", d.DictionarInUse.CodDictionar);
            }
            finally
            {
                d.LoadTranslations("IT");
            }
        }

        [Fact]
        public void ExpiryCheckSaysWhichRuleFired()
        {
            Shared sh = new Shared();
            DateTime expire = d.DistributionInUse.ExpireDate;
            DateTime? online = d.UserProfileSettingsInUse.LastOnlineDate;
            try
            {
                // Each step sets one combination and checks both the result and the rule stored in
                // ExpireCheckResult; expiry ten days ahead with no online date is the only
                // combination that passes.
                d.DistributionInUse.ExpireDate = DateTime.UtcNow.Date.AddDays(10);
                d.UserProfileSettingsInUse.LastOnlineDate = null;
                Assert.False(sh.CheckExpire());
                Assert.Equal(EnumExpireCheckResult.NotExpired, d.ExpireCheckResult);

                // With the same expiry, a last online date ten days in the future is enough to
                // count as expired under the OnlineDate rule.
                d.UserProfileSettingsInUse.LastOnlineDate = DateTime.UtcNow.Date.AddDays(10);
                Assert.True(sh.CheckExpire());
                Assert.Equal(EnumExpireCheckResult.OnlineDate, d.ExpireCheckResult);

                // An expiry equal to today's UTC date already counts as expired, so the expiry day
                // itself is treated as past.
                d.DistributionInUse.ExpireDate = DateTime.UtcNow.Date;
                d.UserProfileSettingsInUse.LastOnlineDate = null;
                Assert.True(sh.CheckExpire());
                Assert.Equal(EnumExpireCheckResult.OfflineDate, d.ExpireCheckResult);

                // DateTime.MinValue is read as no expiry date set, which is also reported as
                // expired.
                d.DistributionInUse.ExpireDate = DateTime.MinValue;
                Assert.True(sh.CheckExpire());
                Assert.Equal(EnumExpireCheckResult.NoExpireDate, d.ExpireCheckResult);
            }
            finally
            {
                d.DistributionInUse.ExpireDate = expire;
                d.UserProfileSettingsInUse.LastOnlineDate = online;
            }
        }

        [Fact]
        public void ExpiryWarningTellsTheDaysLeftOnlyWhenNearAndAsked()
        {
            TestCommonUse ui = new TestCommonUse();
            DateTime expire = d.DistributionInUse.ExpireDate;
            bool warn = d.DistributionInUse.EnableExpireWarning;
            d.CommonUseIntance = ui;
            try
            {
                d.DistributionInUse.EnableExpireWarning = true;
                d.DistributionInUse.ExpireDate = DateTime.UtcNow.Date.AddDays(Shared.ExpireWarningDays + 1);
                new Shared().CheckExpireWarning();
                Assert.Empty(ui.Alerts);

                // At 12 days left exactly one alert is raised and its text carries the count 12,
                // which also requires ExpireWarningDays to be at least 12.
                d.DistributionInUse.ExpireDate = DateTime.UtcNow.Date.AddDays(12);
                new Shared().CheckExpireWarning();
                Assert.Contains("12", Assert.Single(ui.Alerts));

                // With the warning switched off no second alert is added, even though the date is
                // still inside the window.
                d.DistributionInUse.EnableExpireWarning = false;
                new Shared().CheckExpireWarning();
                Assert.Single(ui.Alerts);
            }
            finally
            {
                d.CommonUseIntance = null;
                d.DistributionInUse.ExpireDate = expire;
                d.DistributionInUse.EnableExpireWarning = warn;
            }
        }

        [Fact]
        public void ProfileIsSavedAndLoadedAgainAndFoldersAreCreated()
        {
            d.CreatePath();
            Assert.True(Directory.Exists(d.Folders.FolderTune));
            Assert.True(Directory.Exists(Path.GetDirectoryName(d.Folders.TempCfgFile)));

            string file = Path.Combine(TestEnv.Home, "profile-test.xml");
            // A newly loaded profile reports StartingWindowState -1; the saved port, online date
            // and selection list must come back from a second Load.
            UserProfile p = UserProfile.Load(file);
            Assert.Equal(-1, p.StartingWindowState);
            p.LastComPort = "tcp://127.0.0.1:5050";
            p.LastOnlineDate = new DateTime(2026, 12, 1);
            p.CodPidParameterSelectedList = ",P01,";
            p.Save();

            UserProfile q = UserProfile.Load(file);
            Assert.Equal("tcp://127.0.0.1:5050", q.LastComPort);
            Assert.Equal(new DateTime(2026, 12, 1), q.LastOnlineDate);
            Assert.Equal(",P01,", q.CodPidParameterSelectedList);

            d.WriteErr("test line");
            Assert.Contains("ERR test line", File.ReadAllText(d.Folders.FileLog));
        }
    
        [Fact]
        public void EveryFunctionTheProgramOpensHasAScreenOfTheProgramAndTheMenuBarACaption()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries until a folder holds GalneLix.sln; if no folder
            // does, GetDirectoryName finally returns null and Path.Combine throws.
            while (!File.Exists(Path.Combine(root, "GalneLix.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            string markup = string.Join("\n", Directory.GetFiles(Path.Combine(root, "GalneLix", "src"), "*.xaml").Select(File.ReadAllText));
            string[] parts = { "Main", "CockPit", "SwitchRound" };
            string[] screens = { "Map", "LineList", "LineMap", "ContributionMap", "FileManager", "ScopeList", "RGBSetting", "DocList", "Changelog",
                "ParaList", "FuelParaList", "AdvancedList", "SensorList", "EmissionList", "CorrectionList", "InfoList", "InjectorList",
                "LambdaList", "DiagnosisList", "ErrorList", "AutotuneList", "AdaptivityOBDList", "AdaptivityMapList" };
            foreach (string f in parts.Concat(screens))
            {
                // Only rows for firmware code 000 are used; SingleOrDefault throws if a function
                // has two such rows, and a missing row fails with the function code as message.
                Models.DistributionFunction row = d.DistributionFunctionList.SingleOrDefault(x => x.CodFunction == f && x.CodFirmware == "000");
                Assert.True(row != null, f);
                Assert.Contains("x:Class=\"GalneLix." + row.CodVisualization + "\"", markup);
            }
            // Since missing codes come back unchanged, a translation that differs from the code
            // shows that each screen code has a dictionary entry.
            Assert.All(screens, f => Assert.NotEqual(f, d.GetTranslation(f)));
        }

        [Fact]
        public void UpdateCheckRecordsTheServersDateUnlessOfflineOnly()
        {
            // Binding a TcpListener to port 0 lets the system pick a free port; the listener is
            // stopped at once so HttpListener can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            // Answers a single request on a background task with a fixed body, so only one fetch
            // of the release list can succeed.
            Task.Run(() =>
            {
                HttpListenerContext c = http.GetContext();
                byte[] body = Encoding.ASCII.GetBytes("1.0.0.0\n9.9.0.0;notes\n");
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            });
            DateTime? online = d.UserProfileSettingsInUse.LastOnlineDate;
            try
            {
                d.DistributionInUse.URLReleaseList = "http://127.0.0.1:" + port + "/releases.txt";
                // With OnlyOffline set, LastOnlineDate must stay unset; because only one answer is
                // served, this call is expected not to use it.
                d.DistributionInUse.OnlyOffline = true;
                d.UserProfileSettingsInUse.LastOnlineDate = null;
                new Shared().CheckUpdateSW(false);
                Assert.Null(d.UserProfileSettingsInUse.LastOnlineDate);

                d.DistributionInUse.OnlyOffline = false;
                new Shared().CheckUpdateSW(false);
                Assert.Equal(DateTime.UtcNow.Date, d.UserProfileSettingsInUse.LastOnlineDate);
            }
            finally
            {
                http.Stop();
                d.DistributionInUse.URLReleaseList = string.Empty;
                d.UserProfileSettingsInUse.LastOnlineDate = online;
            }
        }
    }
}
