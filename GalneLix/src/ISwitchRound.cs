/*
 * A round fuel switch (SwitchRound_01, SwitchRound_02): the colours of its LEDs, its default
 * light-sensor and buzzer settings (hex words) and whether it follows the unit live.
 */
using System.Windows.Media;

namespace GalneLix
{
    public interface ISwitchRound
    {
        Brush LedReserve { get; set; }
        Brush LedOneQuarter { get; set; }
        Brush LedTwoQuarters { get; set; }
        Brush LedThreeQuarters { get; set; }
        Brush LedFourQuarters { get; set; }
        Brush LedPetrol { get; set; }
        Brush LedError { get; set; }
        Brush LedBacklight { get; set; }
        string DefaultLightSensor { get; }
        string DefaultBuzzer { get; }
        bool LiveUpdate { get; set; }
    }
}
