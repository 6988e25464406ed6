using GarleRex.Helpers;
using Microsoft.AppCenter.Crashes;
using Plugin.SimpleAudioPlayer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Valbevex.Domain;
using Valbevex.Domain.Models;

namespace GarleRex.Services
{
    /// <summary>
    /// Reads and uploads the user's media through the API, keeps what it read in the media cache,
    /// and plays one recording at a time on the phone's speaker.
    /// </summary>
    public class MediaService : IMediaService
    {
        #region Private members
        private readonly IValbevexApiClientService _valbevexApiClientService;
        private readonly IMediaCacheProvider _mediaCacheProvider;
        private readonly ISimpleAudioPlayer _audioPlayer = CrossSimpleAudioPlayer.Current;
        private Guid _currentAudioMediaId;
        #endregion Private members

        #region Constructor

        public MediaService(IValbevexApiClientService valbevexApiClientService, IMediaCacheProvider mediaCacheProvider)
        {
            _valbevexApiClientService = valbevexApiClientService;
            _mediaCacheProvider = mediaCacheProvider;

            // A recording that plays to its end is no longer the current one.
            _audioPlayer.PlaybackEnded += (sender, args) => _currentAudioMediaId = Guid.Empty;
        }
        #endregion Constructor

        #region IMediaService

        public Guid CurrentAudioMediaId => _currentAudioMediaId;

        public async Task<UserMediaDto> GetMediaAsync(Guid oid, Guid mediaId, MediaFetch mediaOption, bool cache = true)
        {
            if (cache && _mediaCacheProvider.Get(UserMediaHelper.GetMediaCacheKey(mediaId, mediaOption)) is UserMediaDto cached)
                return cached;

            using var file = await _valbevexApiClientService.GetClient().GetMediaAsync(oid, mediaId, mediaOption, CultureInfo.CurrentCulture.ToString());
            var media = new UserMediaDto
            {
                Id = mediaId,
                Oid = oid,
                Created = DateTime.TryParse(Header(file, UserMediaDto.ECreatedHeader), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var created) ? created : default,
                ETag = Header(file, UserMediaDto.ETagHeader),
                ContentType = Header(file, "Content-Type"),
                FetchOption = mediaOption,
                Media = new MemoryStream()
            };
            await file.Stream.CopyToAsync(media.Media);
            media.Media.Position = 0;

            _mediaCacheProvider.Set(media.GetCacheKey(), media);
            return media;
        }

        public Task<UserMediaDto> UploadMediaAsync(Guid oid, FileParameter fileParameter, MediaCategory mediaCategory)
        {
            return _valbevexApiClientService.GetClient().UploadMediaAsync(oid, mediaCategory, CultureInfo.CurrentCulture.ToString(), fileParameter);
        }

        /// <summary>
        /// A tap on the recording that is playing stops it; any other recording replaces it.
        /// </summary>
        public async Task PlayAudioMediaAsync(Guid oid, Guid mediaId)
        {
            var wasPlaying = _currentAudioMediaId;
            StopAudioMedia();
            if (wasPlaying == mediaId)
                return;

            try
            {
                var media = await GetMediaAsync(oid, mediaId, MediaFetch.Original);
                var sound = new MemoryStream();
                await media.CopyMediaToAsync(sound);
                _audioPlayer.Load(sound);
                _currentAudioMediaId = mediaId;
                _audioPlayer.Play();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                    { "Category", nameof(MediaService) },
                    { "Type", nameof(PlayAudioMediaAsync) },
                    { "Message", $"Error playing media {mediaId}. {ex.Message}" } });
            }
        }

        public void StopAudioMedia()
        {
            _currentAudioMediaId = Guid.Empty;
            _audioPlayer.Stop();
        }

        public void PauseAudioMedia()
        {
            _audioPlayer.Pause();
        }

        public void ResumeAudioMedia()
        {
            if (_currentAudioMediaId != Guid.Empty)
                _audioPlayer.Play();
        }
        #endregion IMediaService

        private static string Header(FileResponse file, string name) =>
            file.Headers.TryGetValue(name, out var values) ? values.FirstOrDefault() : null;
    }
}
