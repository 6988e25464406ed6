using Valbevex.Domain.Models;
using System.Threading.Tasks;

namespace GarleRex.Services
{
    public interface IGeolocationService
    {
        /// <summary>
        /// Result uses the domain LocationDto type from Valbevex.Domain.Models.
        /// </summary>
        Task<LocationDto> GetCurrentLocationDtoAsync();
    }
}
