namespace Valbevex.Domain
{
    public class DeviceRegistration
    {
    }
}
