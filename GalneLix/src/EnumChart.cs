/*
 * The charts of the scope, one per row of gcScopeHolder, in that order.
 */
namespace GalneLix
{
    public enum EnumChart
    {
        Time = 0,
        Pressure = 1,
        Voltage = 2,
        Temperature = 3,
        OBD = 4,
        RPM = 5
    }
}
