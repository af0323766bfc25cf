/*
 * Marks a round switch that the user operates to change fuel.
 */
namespace GalneLix
{
    public interface ISwitch
    {
    }
}
