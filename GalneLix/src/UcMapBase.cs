/*
 * Base of the controls that show a table of the unit (freeze frames, installer data): they follow
 * the user level like every ucBase, and refresh their table on request.
 */
namespace GalneLix
{
    public class UcMapBase : ucBase
    {
    }
}
