/*
 * Actions on a circle, numbered so that zero stands for no action.
 */
namespace Valbevex.Domain
{
    public enum CircleAction
    {
        NoAction = 0,
        Accept = 1,
        Decline = 2,
    }
}
