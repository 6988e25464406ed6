// Stands in for Plugin.BLE (namespace Plugin.BLE.Abstractions): the connection state of a Bluetooth LE device,
// which the app shows for a paired button.
namespace Plugin.BLE.Abstractions
{
    public enum DeviceState
    {
        Disconnected,
        Connecting,
        Connected,
        Limited
    }

    public interface IDevice
    {
        DeviceState State { get; }
    }
}
