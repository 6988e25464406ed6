/*
 * Declares fetching and uploading media for a user id, plus audio playback controlled by a media
 * id and tracked through a single current audio media id.
 */
using Valbevex.Domain;
using Valbevex.Domain.Models;
using System;
using System.Threading.Tasks;

namespace GarleRex.Services
{
    public interface IMediaService
    {
        /// <summary>
        /// The cache argument defaults to true when omitted.
        /// </summary>
        Task<UserMediaDto> GetMediaAsync(Guid oid, Guid mediaId, MediaFetch mediaOption, bool cache = true);

        Task<UserMediaDto> UploadMediaAsync(Guid oid, FileParameter fileParameter, MediaCategory mediaCategory);

        Task PlayAudioMediaAsync(Guid oid, Guid mediaId);

        void StopAudioMedia();

        void PauseAudioMedia();

        void ResumeAudioMedia();

        Guid CurrentAudioMediaId { get; }
    }
}
