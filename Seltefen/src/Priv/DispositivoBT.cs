/*
 * A Bluetooth unit found by the end-of-line test, with the outcome of its test.
 */
namespace Seltefen.Priv
{
    public class DispositivoBT
    {
        public enum EnumStatoCollaudoBT
        {
            NON_COLLAUDATO = 0,
            PAIR,
            OK,
            ERR_MASK,
            ERR_COM,
            WAIT
        }

        public string MacAddress { get; set; }
        public string Name { get; set; }
        /// <summary>Seen by the last scan.</summary>
        public bool Presente { get; set; }
        /// <summary>The mask text the unit answered.</summary>
        public string Maschiatura { get; set; }
        public EnumStatoCollaudoBT StatoCollaudo { get; set; }
    }
}
