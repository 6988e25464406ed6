/*
 * Mobile platforms a device may run, numbered from one.
 */
namespace Valbevex.Domain
{
    public enum DevicePlatform
    {
        iOS = 1,
        Android = 2
    }
}
