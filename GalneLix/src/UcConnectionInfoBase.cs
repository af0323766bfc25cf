/*
 * Base of the controls that show the link to the unit and search for it. A search runs on its own
 * thread and tries the ports in turn through the communication engine until one connects: the
 * port picked by the user (portOnPolling) first, then, unless OnlyPolling limits the search to it,
 * the profile's last port (which may be the simulated unit's tcp://host:port) and the serial ports
 * of the PC. listCom offers the same ports to pick from, after the entry "0" that means none;
 * loopConnectionKey is the entry being tried. The search ends stopped (_stopSearchCom), connected
 * or not, and stops early when _stopSearchCom is set or at a unit whose firmware must be updated.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using Seltefen.Priv;

namespace GalneLix
{
    public abstract class UcConnectionInfoBase : UserControl, IRefresh
    {
        public bool loaded { get; set; }
        public List<KeyValuePair<string, string>> listCom { get; set; } = new List<KeyValuePair<string, string>>();
        public int loopConnectionKey { get; set; }
        public string portOnPolling { get; set; } = string.Empty;
        public bool OnlyPolling { get; set; }
        public bool _stopSearchCom { get; set; }

        /// <summary>Translation code of the connection's state, shown once connected.</summary>
        public string tradCodeConnectionStatus { get; set; }

        public abstract void Refresh();
        public abstract void ShowPB1();
        public abstract void HidePB1();
        public abstract void ShowComboPort(string changeStatus);
        public abstract void UpdateLabelStatus(string tx);
        /// <summary>Shows listCom again.</summary>
        public abstract void UpdatePortList();

        public void startThreadFindPort()
        {
            _stopSearchCom = false;
            Thread t = new Thread(FindPort) { IsBackground = true };
            t.Start();
        }

        private void FindPort()
        {
            ShowPB1();
            List<string> ports = new List<string>();
            if (!string.IsNullOrEmpty(portOnPolling))
                ports.Add(portOnPolling);
            if (!OnlyPolling)
            {
                ports.Add(Dispaccio.Instance.UserProfileSettingsInUse.LastComPort);
                ports.AddRange(SerialPort.GetPortNames());
            }
            ports = ports.Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("0", Dispaccio.Instance.GetTranslation("txt_001")) };
            list.AddRange(ports.Select(p => new KeyValuePair<string, string>(p, p)));
            listCom = list;
            UpdatePortList();

            bool connected = false;
            for (int i = 0; i < ports.Count && !connected && !_stopSearchCom; i++)
            {
                loopConnectionKey = i + 1;
                connected = Dispaccio.Instance.MotoreComunicazione.Connetti(ports[i]);
                // A unit whose firmware is not in the lists leaves its port open, for the update.
                if (Dispaccio.Instance.MotoreComunicazione.PortOpen())
                    break;
            }
            HidePB1();
            if (connected)
                SetActiveConnectionInfo();
            else if (!Dispaccio.Instance.MotoreComunicazione.PortOpen())
                Dispaccio.Instance.MotoreComunicazione.ComunicationStop(true);
            _stopSearchCom = true;
        }

        /// <summary>
        /// Shows the connection just made: the engine's text for it (the unit's name and firmware),
        /// which GetTranslation, finding no code of that name, gives back as it is.
        /// </summary>
        public virtual void SetActiveConnectionInfo()
        {
            tradCodeConnectionStatus = Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ConnectionStatusString;
            UpdateLabelStatus(Dispaccio.Instance.GetTranslation(tradCodeConnectionStatus));
        }

        /// <summary>Keeps the port of the connection in the user profile for the next start.</summary>
        public void SaveConnPort()
        {
            Dispaccio.Instance.UserProfileSettingsInUse.LastComPort = listCom[loopConnectionKey].Key;
            Dispaccio.Instance.UserProfileSettingsInUse.Save();
        }
    }
}
