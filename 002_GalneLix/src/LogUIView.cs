/*
 * Log of the screens the user opens: one time-stamped line per screen in the program's log file.
 */
using System;
using System.IO;
using Seltefen.Models;
using Seltefen.Priv;

namespace GalneLix
{
    public class LogUIView
    {
        private readonly object fileLock = new object();

        public static LogUIView Instance { get; set; } = new LogUIView();

        public void AddLogUiView(DistributionFunction df)
        {
            string file = Dispaccio.Instance.Folders.FileLog;
            lock (fileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " VIEW " + df.CodFunction + " " + df.CodVisualization + Environment.NewLine);
            }
        }
    }
}
