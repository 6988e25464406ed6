/*
 * Names the three tabs: Home is zero, then MyCircle, Activities.
 */
namespace GarleRex.Enumerations
{
    public enum TabItemType
    {
        Home,
        MyCircle,
        Activities
    }
}
