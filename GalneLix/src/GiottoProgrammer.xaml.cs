/*
 * Programs round switches one after another with the configuration made on the RGB settings
 * screen: each press of the button sends the whole configuration (the eight LED colours, light
 * sensor and buzzer) to the switch now connected, in the same message as that screen, and counts
 * the switches programmed. The backlight colour is sent only from the super-expert level up.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Seltefen;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class GiottoProgrammer : Window
    {
        /// <summary>Bits 0-9 of the send mask: the eight colours, light sensor and buzzer.</summary>
        private const ushort AllSettings = 0x03FF;

        /// <summary>Index of the backlight colour's word in the configuration.</summary>
        private const int BacklightWord = 7;

        private readonly List<ushort> cfgData;
        private int programmed;

        public GiottoProgrammer(List<ushort> cfgData)
        {
            InitializeComponent();
            this.cfgData = cfgData;
            for (int i = 0; i <= BacklightWord; i++)
                colors.Items.Add(new Rectangle { Width = 24, Height = 24, Margin = new Thickness(2), Stroke = Brushes.Gray, Fill = new SolidColorBrush(GiottoColor.InstantiateFromRGB4Bit(cfgData[i]).Color) });
        }

        /// <summary>
        /// Header 41 02 25 BA, the mask and the twelve words low byte first, zeros up to the last
        /// byte, which is the XOR of all the others.
        /// </summary>
        private byte[] BuildMessage()
        {
            byte[] msg = new byte[39];
            byte[] header = { 0x41, 0x02, 0x25, 0xBA };
            Array.Copy(header, msg, header.Length);
            int pos = header.Length;
            msg[pos++] = (byte)(AllSettings & 0xFF);
            msg[pos++] = (byte)(AllSettings >> 8);
            for (int i = 0; i < cfgData.Count; i++)
            {
                bool hidden = i == BacklightWord && Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel < EnumUserLevel.LevelSuper;
                msg[pos++] = hidden ? (byte)0 : (byte)(cfgData[i] & 0xFF);
                msg[pos++] = hidden ? (byte)0 : (byte)(cfgData[i] >> 8);
            }
            for (int i = 0; i < msg.Length - 1; i++)
                msg[msg.Length - 1] ^= msg[i];
            return msg;
        }

        /// <summary>Sent only while the switch is connected: polling stops around the send.</summary>
        private bool Send(byte[] msg)
        {
            if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode != EnumWorkingMode.Windows)
                return false;
            MotoreComunicazione engine = Dispaccio.Instance.MotoreComunicazione;
            engine.StopPollingProcess(false);
            if (!engine.PortOpen())
                engine.ApriPorta(Dispaccio.Instance.UserProfileSettingsInUse.LastComPort);
            bool sent = engine.DirecSendToECU(msg) == EnumErrEsitoCmd.OK;
            engine.StartPollingProcess(true);
            return sent;
        }

        private void btnProgram_OnBtnClick(object sender, EventArgs e)
        {
            if (Send(BuildMessage()))
            {
                programmed++;
                txtCount.Text = programmed.ToString();
                lblResult.TradCode = "txt_giotto_ok";
            }
            else
            {
                lblResult.TradCode = "txt_giotto_failed";
            }
        }

        private void btnClose_OnBtnClick(object sender, EventArgs e)
        {
            Close();
        }
    }
}
