/*
 * A contract for asynchronous disposal with a settable flag recording it.
 */
using System.Threading.Tasks;

namespace GarleRex.Models
{
    public interface IDisposableAsync
    {
        Task DisposeAsync();

        bool WasDisposed { get; set; }
    }
}
