/*
 * The byte link to the unit: a serial or USB port by name ("COM3", "/dev/ttyUSB0"), a Bluetooth
 * device by address ("00:11:22:33:44:55", paired with the distribution's key), or the simulated
 * unit by "tcp://host:port" (reached as the unit) or "sim://host:port" (reached as the simulator).
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;

namespace Seltefen.DataAccess
{
    public class UnitLink : IDisposable
    {
        private SerialPort serial;
        private TcpClient tcp;
        private BluetoothClient bt;
        private Stream stream;

        /// <summary>A unit reached over TCP, as the simulated unit is: the program works on it as on the unit.</summary>
        public const string NetworkScheme = "tcp://";
        /// <summary>The simulated unit reached as the simulator (working mode WEBRESPONSE).</summary>
        public const string SimulatorScheme = "sim://";

        public string PortName { get; private set; }
        public bool IsSimulator => PortName?.StartsWith(SimulatorScheme, StringComparison.OrdinalIgnoreCase) == true;
        private bool IsNetwork => IsSimulator || PortName?.StartsWith(NetworkScheme, StringComparison.OrdinalIgnoreCase) == true;
        public bool IsOpen => stream != null;

        public static bool IsBluetoothAddress(string port)
        {
            return Regex.IsMatch(port ?? string.Empty, "^([0-9A-Fa-f]{2}[:-]?){5}[0-9A-Fa-f]{2}$");
        }

        /// <summary>Opens the link; pinBluetooth pairs a Bluetooth device first.</summary>
        public void Open(string port, string pinBluetooth)
        {
            Close();
            PortName = port;
            if (IsNetwork)
            {
                Uri uri = new Uri(port);
                tcp = new TcpClient();
                tcp.Connect(uri.Host, uri.Port);
                tcp.NoDelay = true;
                stream = tcp.GetStream();
            }
            else if (IsBluetoothAddress(port))
            {
                BluetoothAddress address = BluetoothAddress.Parse(port);
                BluetoothSecurity.PairRequest(address, pinBluetooth, null);
                bt = new BluetoothClient();
                bt.Connect(address, BluetoothService.SerialPort);
                stream = bt.GetStream();
            }
            else
            {
                serial = new SerialPort(port, 115200, Parity.None, 8, StopBits.One);
                serial.Open();
                stream = serial.BaseStream;
            }
        }

        public void Write(byte[] data)
        {
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        /// <summary>The next byte, or -1 when none arrives within timeoutMs.</summary>
        public int ReadByte(int timeoutMs)
        {
            try
            {
                stream.ReadTimeout = Math.Max(1, timeoutMs);
                return stream.ReadByte();
            }
            catch (Exception e) when (e is TimeoutException || e is IOException)
            {
                return -1;
            }
        }

        /// <summary>Drops whatever is waiting to be read.</summary>
        public void Discard()
        {
            if (serial != null)
                serial.DiscardInBuffer();
            else if (tcp != null)
                while (tcp.Available > 0)
                    stream.ReadByte();
        }

        public void Close()
        {
            stream?.Dispose();
            serial?.Dispose();
            tcp?.Close();
            bt?.Dispose();
            stream = null;
            serial = null;
            tcp = null;
            bt = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
