/*
 * Log of the screens the user opens: one time-stamped line per screen in the program's log file.
 */
using Seltefen.Models;
using Seltefen.Priv;

namespace GalneLix
{
    public class LogUIView
    {
        public static LogUIView Instance { get; set; } = new LogUIView();

        public void AddLogUiView(DistributionFunction df)
        {
            Dispaccio.Instance.WriteErr(df.CodFunction + " " + df.CodVisualization, "VIEW");
        }
    }
}
