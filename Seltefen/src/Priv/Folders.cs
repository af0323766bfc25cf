/*
 * Every path the program writes to, rooted in the user's application-data folder under the
 * distribution's FolderData.
 */
using System;
using System.IO;

namespace Seltefen.Priv
{
    /// <summary>
    /// Holds absolute paths computed once in the constructor. Nothing is created on disk until
    /// CreatePath runs, so callers must call it before writing to any of these paths.
    /// </summary>
    public class Folders
    {
        public Folders(string folderData)
        {
            // Root sits under the user's roaming application-data folder. Path.Combine makes a
            // rooted folderData replace that base.
            Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), folderData);
            // Log and Temp are only used to build file paths and have no properties of their own.
            // Their folders come into being only through CreatePath.
            string log = Path.Combine(Root, "Log");
            string temp = Path.Combine(Root, "Temp");
            FolderTune = Path.Combine(Root, "Tune");
            FolderLogger = Path.Combine(Root, "Logger");
            FolderConfigurationGiotto = Path.Combine(Root, "Giotto");

            FileUserProfile = Path.Combine(Root, "UserProfile.xml");
            FileLog = Path.Combine(log, "rxtx.txt");
            FileLogCollaudo = Path.Combine(log, "CollaudoBT.txt");
            TempCfgFile = Path.Combine(temp, "Temp.cfg");
            MapToLineSavingFile = Path.Combine(temp, "MapToLine.xml");
            LineToMapSavingFile = Path.Combine(temp, "LineToMap.xml");
            FileSecurityCheck = Path.Combine(temp, "SecurityCheck.xml");
            LoggerFileTemp = Path.Combine(temp, "LoggerTemp.xml");
            FileTuneLog = Path.Combine(FolderTune, "TuneLog.txt");
            FileTuneSave = Path.Combine(FolderTune, "TuneSave.xml");
            LoggerSettingsFile = Path.Combine(FolderLogger, "LoggerSettings.xml");
        }

        public string Root { get; }
        public string FolderTune { get; }
        public string FolderLogger { get; }
        public string FolderConfigurationGiotto { get; }
        public string FileUserProfile { get; }
        public string FileLog { get; }
        public string FileLogCollaudo { get; }
        public string TempCfgFile { get; }
        public string MapToLineSavingFile { get; }
        public string LineToMapSavingFile { get; }
        public string FileSecurityCheck { get; }
        public string LoggerFileTemp { get; }
        public string FileTuneLog { get; }
        public string FileTuneSave { get; }
        public string LoggerSettingsFile { get; }

        /// <summary>Creates every folder of the paths above.</summary>
        public void CreatePath()
        {
            // Each folder is reached through one path inside it: FileLog gives Log, TempCfgFile
            // gives Temp, FileTuneLog gives Tune and LoggerSettingsFile gives Logger. The trailing
            // separator makes GetDirectoryName return the Giotto folder itself rather than Root.
            // CreateDirectory also builds Root and leaves existing folders alone.
            foreach (string f in new[] { FileLog, TempCfgFile, FileTuneLog, LoggerSettingsFile, FolderConfigurationGiotto + Path.DirectorySeparatorChar })
                Directory.CreateDirectory(Path.GetDirectoryName(f));
        }
    }
}
