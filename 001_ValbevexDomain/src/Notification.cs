namespace Valbevex.Domain
{
    public class Notification
    {
    }
}
