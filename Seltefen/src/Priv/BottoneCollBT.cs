/*
 * The start/stop button of the Bluetooth end-of-line test: stopped, running, or stopping after the
 * devices in progress. Starting it scans for devices; the engine tests them when the scan ends.
 */
namespace Seltefen.Priv
{
    public partial class ViewModelOne
    {
        public enum EnumStatoEsecuzioneCollaudo
        {
            FERMO,
            IN_ESECUZIONE,
            IN_ARRESTO
        }

        public System.Collections.Generic.List<DispositivoBT> ListaDispositivi { get; set; } = new System.Collections.Generic.List<DispositivoBT>();

        public BottoneCollBT BottoneCollBT { get; } = new BottoneCollBT();
    }

    public class BottoneCollBT
    {
        public ViewModelOne.EnumStatoEsecuzioneCollaudo StaPistolando { get; set; }

        public void ToggleStatoBottone()
        {
            switch (StaPistolando)
            {
                case ViewModelOne.EnumStatoEsecuzioneCollaudo.FERMO:
                    StaPistolando = ViewModelOne.EnumStatoEsecuzioneCollaudo.IN_ESECUZIONE;
                    Dispaccio.Instance.MotoreComunicazione.OttieniListaDispositivi();
                    break;
                case ViewModelOne.EnumStatoEsecuzioneCollaudo.IN_ESECUZIONE:
                    StaPistolando = ViewModelOne.EnumStatoEsecuzioneCollaudo.IN_ARRESTO;
                    break;
                default:
                    StaPistolando = ViewModelOne.EnumStatoEsecuzioneCollaudo.FERMO;
                    break;
            }
        }
    }
}
