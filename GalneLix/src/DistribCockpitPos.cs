/*
 * Where the cockpit sits in the main window (Distribution.CockpitPosition).
 */
namespace GalneLix
{
    public class DistribCockpitPos
    {
        public enum COCKPIT_POS
        {
            Sopra = 0,
            Destra = 1,
            Sinistra = 2,
            Sotto = 3,
            Nascosto = 4
        }
    }
}
