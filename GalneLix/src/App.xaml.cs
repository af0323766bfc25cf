/*
 * The program's start: error reporting to Sentry is set up only when the distribution enables it
 * and a DSN is given in the environment (SENTRY_DSN); then the main window is built, which runs
 * the program's checks and shows itself once they let it in.
 */
using System;
using System.Windows;
using Seltefen.Priv;
using Sentry;

namespace GalneLix
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string dsn = Environment.GetEnvironmentVariable("SENTRY_DSN");
            if (Dispaccio.Instance.DistributionInUse.EnableSentry && !string.IsNullOrEmpty(dsn))
                SentrySdk.Init(o => o.Dsn = dsn);

            new MainW();
        }
    }
}
