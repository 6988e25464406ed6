namespace Valbevex.Domain
{
    public class UserAzureB2C
    {
    }
}
