/*
 * Runs a Bluetooth end-of-line test, on a background thread, over the devices already listed in
 * the shared view model. Each present unit with state 0 gets up to three port opens and a
 * version-read request, and its reply must carry a text mark starting with BTCOLLAUDO. The outcome
 * is stored in the device's state, the unit is unpaired, and the result is appended to the test
 * log. The private status field turns away a run that starts while another is active. When the
 * loop ends, OnFinishCollaudo is raised and a new device scan is requested, unless a stop is
 * pending on the button.
 */
using Seltefen.Common;
using Seltefen.DataAccess;
using Seltefen.GestioneDati;
using Seltefen.Models;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;

namespace Seltefen.Priv
{
    /// <summary>
    /// Questa estensione di comunicazione prevede che lo step del flusso sia il collaudo.
    /// In quindi sarà possilbile collaudare una lista di dispositivi in un colpo solo
    /// e anche effettuare tutte le operazioni previste da produzione 
    /// es ultima la prog ed il collaudo. il tutto gestito con BT e non con RF
    /// </summary>
    public abstract class ComunicazioneBT : ComunicationBase
    {
        /// <summary>
        /// avvia il protocollo di collaudo dei dispositivi bt.
        /// </summary>
        public abstract void OttieniListaDispositivi();

        ///<summary>rimuove l'associazione del dispositivo bt indicato dal suo mac address
        ///</summary>
        public abstract void RimuoviDispositivoAppaiato(String macAddress);

        /// <summary>
        /// Raised from the background test thread, not the UI thread, once the loop over the
        /// devices has ended.
        /// </summary>
        public event EventHandler OnFinishCollaudo;

        public void DoOnFinishCollaudoEvent()
        {
            // The handler receives null as its EventArgs, so handlers must not rely on the second
            // argument.
            if (OnFinishCollaudo != null)
            {
                OnFinishCollaudo(this, null);
            }
        }

        public event EventHandler OnFinishOttieniLista;

        /// <summary>
        /// Protected, so only subclasses can raise OnFinishOttieniLista.
        /// </summary>
        protected void DoOnFinishOttieniListaEvent()
        {
            if (OnFinishOttieniLista != null)
            {
                OnFinishOttieniLista(this, null);
            }
        }

        /// <summary>
        /// questo metodo lancia il ciclo di collaudo dei dispositivi, 
        /// che deve preventivamente essere stato popolato dal metodo precendete: OttieniListaDispositivi.
        /// </summary>
        public void CollaudaListaDispositivi()
        {
            // The status check runs inside the new thread, so the caller returns at once; a call
            // made while a run is active starts a thread that exits without doing anything. The
            // check and the switch to InCollaudo are one step under statusLock, so two threads
            // started together cannot both pass it.
            Thread collaudo = new Thread(() =>
            {
                bool avvia = false;
                lock (statusLock)
                {
                    if (status == enumStatoCollaudo.Fermo)
                    {
                        status = enumStatoCollaudo.InCollaudo;
                        avvia = true;
                    }
                }
                if (avvia)
                {

                    //mi aspetto che la receiveMessage abbia il modo di stabilizzarsi, quindi aspetto
                    //un certo tempo 
                    Thread.Sleep(2000);

                    // ToList takes a snapshot of the filtered devices, so devices added to the
                    // view model during the run are not visited.
                    foreach (DispositivoBT dsp in Dispaccio.Instance.ViewModelOneInstance.ListaDispositivi.Where(x => x.StatoCollaudo == DispositivoBT.EnumStatoCollaudoBT.NON_COLLAUDATO && x.Presente).ToList())
                    {
                        // ### 1 PAIR
                        dsp.StatoCollaudo = DispositivoBT.EnumStatoCollaudoBT.PAIR;

                        //apro la porta
                        EnumErrCom ret = EnumErrCom.NBYTE;
                        // ret starts as NBYTE, so at least one attempt is made, and the loop stops
                        // at the first OK. For example, fail, fail, OK uses all three tries, while
                        // three failures leave the unit in WAIT.
                        for (int volte = 3; volte > 0 && ret != EnumErrCom.OK; volte--)
                            ret = Dispaccio.Instance.MotoreComunicazione.ApriPorta(dsp.MacAddress);

                        if (ret == EnumErrCom.OK)
                        {

                            // ### 2 COM_OK
                            msgReceived = new byte[0];
                            // The request is built from the CMD_READ_VERS entry of the shared
                            // message list, and the exchange below works on the msgToSend and
                            // msgReceived fields set here.
                            msgToSend = CreateMessageToSend(Dispaccio.Instance.MessageList.
                                FirstOrDefault(x => x.CodMessage == enumCommandName.CMD_READ_VERS.ToString()), false);

                            if (SendAndRecieveMessage() == EnumErrCom.OK)
                            {
                                // Only the data field of the reply is kept, turned into one hex
                                // string for the offset checks below.
                                msgReceived = GetCampoData(msgReceived);
                                String strMessage = SELTEFENConvert.ByteArrayToSingleLineString(msgReceived);

                                // ### 3 VERIFICA HEAD
                                if (strMessage.Length >= 96)
                                {
                                    int numSW = SELTEFENConvert.ToInt32(strMessage.Substring(92, 2));

                                    // The text after the first 96 characters is hex. It is turned
                                    // into bytes, decoded with the system default code page and
                                    // trimmed before the prefix test.
                                    String maschera = strMessage.Substring(96);

                                    // ### 4 VERIFICA COLLAUDO BT
                                    //Check substring for MASK "BTCOLLAUDO"
                                    string msk = System.Text.Encoding.Default.GetString(SELTEFENConvert.StringHexToArrByte(maschera)).Trim();

                                    // The mark is stored even when it fails the test, so the log
                                    // line shows what was read.
                                    dsp.Maschiatura = msk;
                                    // The ordinal comparison is case-sensitive and
                                    // culture-independent, and any text after BTCOLLAUDO still
                                    // passes.
                                    if (msk.StartsWith("BTCOLLAUDO", StringComparison.Ordinal))
                                        dsp.StatoCollaudo = DispositivoBT.EnumStatoCollaudoBT.OK;
                                    else
                                    {
                                        dsp.StatoCollaudo = DispositivoBT.EnumStatoCollaudoBT.ERR_MASK;
                                    }
                                }
                                else
                                {
                                    // A reply shorter than 96 characters gives WAIT, the same as a
                                    // port that never opened, not ERR_COM.
                                    dsp.StatoCollaudo = DispositivoBT.EnumStatoCollaudoBT.WAIT;
                                }
                            }
                            else
                            {
                                // ### COM_KO
                                dsp.StatoCollaudo = DispositivoBT.EnumStatoCollaudoBT.ERR_COM;
                            }

                            // ### CHIUDO PORTA
                            Dispaccio.Instance.MotoreComunicazione.PortClose();
                            Thread.Sleep(2000);
                        }
                        else
                        {
                            dsp.StatoCollaudo = DispositivoBT.EnumStatoCollaudoBT.WAIT;
                        }

                        // Every visited unit is unpaired, whether it passed, failed or never
                        // connected.
                        RimuoviDispositivoAppaiato(dsp.MacAddress);

                        // Each log line is tab-separated: local time, MAC, name, mark and state;
                        // units whose state is still 0 are not logged.
                        if (dsp.StatoCollaudo != DispositivoBT.EnumStatoCollaudoBT.NON_COLLAUDATO)
                            File.AppendAllText(Dispaccio.Instance.Folders.FileLogCollaudo,
                                DateTime.Now.ToString() + "\t" +
                                dsp.MacAddress + "\t" +
                                dsp.Name + "\t" +
                                dsp.Maschiatura + "\t" +
                                dsp.StatoCollaudo.ToString() +
                                Environment.NewLine);
                    }
                    // Reset before the event and the new scan, so a later call to
                    // CollaudaListaDispositivi is accepted.
                    status = enumStatoCollaudo.Fermo;
                    DoOnFinishCollaudoEvent();
                    // Without a pending stop, a new scan keeps the test looping. With a stop
                    // pending, the button is toggled instead and the cycle ends.
                    if (Dispaccio.Instance.ViewModelOneInstance.BottoneCollBT.StaPistolando != ViewModelOne.EnumStatoEsecuzioneCollaudo.IN_ARRESTO)
                        OttieniListaDispositivi();
                    else
                        Dispaccio.Instance.ViewModelOneInstance.BottoneCollBT.ToggleStatoBottone();
                }
            });
            collaudo.Start();
        }

        private enum enumStatoCollaudo
        {
            InCollaudo,
            Fermo
        }
        /// <summary>
        /// Starts as Fermo and stays InCollaudo only for the length of one run on this instance.
        /// </summary>
        private enumStatoCollaudo status = enumStatoCollaudo.Fermo;
        private readonly object statusLock = new object();

    }
}
