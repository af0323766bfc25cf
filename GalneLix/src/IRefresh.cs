/*
 * A control that redraws its texts and values on request (language, user level, working mode).
 */
namespace GalneLix
{
    public interface IRefresh
    {
        void Refresh();
    }
}
