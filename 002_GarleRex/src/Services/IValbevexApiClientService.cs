namespace GarleRex.Services
{
    /// <summary>
    /// Hands out the generated ValbevexApiClient as a concrete class, so callers can reach members
    /// beyond IValbevexApiClient.
    /// </summary>
    public interface IValbevexApiClientService
    {
        ValbevexApiClient GetClient();
    }
}
