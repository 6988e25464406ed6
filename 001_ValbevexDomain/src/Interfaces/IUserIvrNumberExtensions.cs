namespace Valbevex.Domain.Interfaces
{
    public static class IUserIvrNumberExtensions
    {
        // Number is valid iff:
        // it is specified and has been verified
        public static bool IsValid(this IUserIvrNumber self)
        {
            // Null-safe: a null number, an empty PhoneNumber or an unverified one all give false.
            return self != null && !string.IsNullOrEmpty(self.PhoneNumber) && self.IsVerified;
        }
    }
}
