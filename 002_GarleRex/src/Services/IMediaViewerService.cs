/*
 * Declares fetching media and a select-and-upload step bound to a view model, and inherits
 * IDisposableAsync.
 */
using Valbevex.Domain;
using Valbevex.Domain.Models;
using GarleRex.Models;
using GarleRex.ViewModels.Base;
using System;
using System.Threading.Tasks;

namespace GarleRex.Services
{
    public interface IMediaViewerService : IDisposableAsync
    {
        /// <summary>
        /// Unlike IMediaService.GetMediaAsync, this takes no cache flag.
        /// </summary>
        Task<UserMediaDto> GetMediaAsync(Guid oid, Guid mediaId, MediaFetch mediaOption);

        Task SelectAndUploadMediaAsync(
            ViewModelBase viewModel,
            Guid oid,
            MediaCategory mediaCategory);
    }
}
