/*
 * Which tabs the map screens offer: the fuel map, the line with its line map, and the contribution
 * map, from the maps of the firmware in use.
 */
namespace Seltefen.Priv
{
    public class MenuBtnManager
    {
        private static ViewModelOne Vm => Dispaccio.Instance.ViewModelOneInstance;

        public bool HasFullMap => Vm.Carburation != null;

        public bool HasLineMap => Vm.Line != null;

        public bool HasContribMap => Vm.Contribution != null;

        // The contribution of the fuels can be edited while the unit keeps cylinders on petrol (ABIL_CIL_FUEL_PORT).
        public bool ContribMapEnabled => Vm.ABIL_CIL_FUEL_PORT.ValueBool;
    }
}
