/*
 * The user's settings kept between runs: window state, last port, last date confirmed online,
 * selected PIDs and language. Saved as XML in Folders.FileUserProfile.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Seltefen.Priv
{
    public class UserProfile
    {
        public enum WSTATE
        {
            Normal = 0,
            Minimize = 1,
            Maximize = 2
        }

        [XmlIgnore]
        public string FileName { get; set; }

        /// <summary>A WSTATE value; anything else restores LastWindowState.</summary>
        public int StartingWindowState { get; set; } = -1;
        public int LastWindowState { get; set; }
        public DateTime? LastOnlineDate { get; set; }
        public string LastComPort { get; set; }
        /// <summary>Codes of the monitored PIDs, each between commas (",A,,B,").</summary>
        public string CodPidParameterSelectedList { get; set; } = string.Empty;
        public string CodDictionar { get; set; }

        /// <summary>The profile saved in fileName, or a new one when there is none or it is unreadable.</summary>
        public static UserProfile Load(string fileName)
        {
            UserProfile p = null;
            try
            {
                if (File.Exists(fileName))
                    using (FileStream fs = File.OpenRead(fileName))
                        p = (UserProfile)new XmlSerializer(typeof(UserProfile)).Deserialize(fs);
            }
            catch (InvalidOperationException)
            {
                // An unreadable profile is replaced by the defaults.
            }
            p = p ?? new UserProfile();
            p.FileName = fileName;
            return p;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            using (FileStream fs = File.Create(FileName))
                new XmlSerializer(typeof(UserProfile)).Serialize(fs, this);
        }
    }
}
