/*
 * Lets a user pick a gallery photo or take one with the camera, uploads it through the media
 * service, then fetches fresh user details and broadcasts them so views can refresh a profile
 * image. SelectAndUploadMediaAsync checks which sources the device supports. With both, it
 * navigates to a selection page carrying a MediaSourceDetails, and the constructor's
 * MessagingCenter subscription routes that page's "SelectMediaSource" message into
 * ProcessMediaSource. With only one source, it uploads directly. A shared _processing flag rejects
 * overlapping runs, and the caller's view model shows IsBusy while a run is active.
 */
using GarleRex.Models;
using GarleRex.Resources;
using Valbevex.Domain;
using Valbevex.Domain.Models;
using GarleRex.ViewModels;
using GarleRex.ViewModels.Base;
using Microsoft.AppCenter.Crashes;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarleRex.Services
{
    public class MediaViewerService : IMediaViewerService, IDisposableAsync
    {
        private readonly IMediaService _mediaService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly ValbevexApiClient _valbevexApiClient;

        public MediaViewerService(IMediaService mediaService, INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService)
        {
            _mediaService = mediaService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            // The client is obtained once here and reused for every later user-details request.
            _valbevexApiClient = valbevexApiClientService.GetClient();

            // The subscription keeps this instance registered until DisposeAsync unsubscribes it,
            // so selections made on the source page keep reaching this service.
            MessagingCenter.Subscribe<SelectMediaSourceViewModel, MediaSourceDetails>(this, "SelectMediaSource", (view, selected) =>
            {
                ProcessMediaSource(selected);
            });
        }

        #region IDisposable

        public bool WasDisposed { get; set; }

        public async Task DisposeAsync()
        {
            // Yielding first makes the rest of the method run as a continuation rather than
            // synchronously inside the caller's call.
            await Task.Yield();

            // The flag turns repeated dispose calls into no-ops, so the unsubscribe happens once.
            if (!WasDisposed)
            {
                MessagingCenter.Unsubscribe<SelectMediaSourceViewModel, MediaSourceDetails>(this, "SelectMediaSource");
                WasDisposed = true;
            }
        }

        #endregion IDisposable

        public async Task<UserMediaDto> GetMediaAsync(Guid oid, Guid mediaId, MediaFetch mediaOption)
        {
            return await _mediaService.GetMediaAsync(oid, mediaId, mediaOption, true);
        }

        private bool _processing = false;

        /// <summary>
        /// Being async void, exceptions cannot reach the MessagingCenter sender, which is why every
        /// exception is caught below.
        /// </summary>
        private async void ProcessMediaSource(MediaSourceDetails details)
        {
            // A message that arrives while another run is in progress is dropped, not queued.
            if (_processing || details is null)
                return;

            _processing = true;
            try
            {
                details.ViewModel.IsBusy = true;

                if (details.Camera)
                {
                    // goBack is true because the selection page is still on the navigation stack
                    // and must be popped once an image is chosen.
                    await TakePhotoAndUploadAsync(details.UserOid, details.Category, true);
                }
                else
                {
                    await PickPhotoAndUploadAsync(details.UserOid, details.Category, true);
                }

                // The refresh runs even when the user cancelled the picker, because the helpers
                // simply skip the upload on a null image.
                await SendRefreshProfileImageAsync(details.ViewModel, details.UserOid);
                _processing = false;
            }
            catch (Exception ex)
            {
                // Errors are reported to App Center instead of rethrown, and the finally block
                // still clears the busy state.
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "Category", "MediaViewService" },
                    { "Type", "ProcessMediaSource" },
                    { "Message", $"Error processing media. {ex?.Message}" }
                });
            }
            finally
            {
                _processing = false;
                details.ViewModel.IsBusy = false;
            }
        }

        public async Task SelectAndUploadMediaAsync(ViewModelBase viewModel, Guid oid, MediaCategory mediaCategory)
        {
            if (_processing)
                return;

            _processing = true;
            viewModel.IsBusy = true;

            try
            {
                // Initialize must finish before the support flags below are read.
                await CrossMedia.Current.Initialize();

                if (CrossMedia.Current?.IsPickPhotoSupported == true && CrossMedia.Current?.IsTakePhotoSupported == true)
                {
                    var details = new MediaSourceDetails { UserOid = oid, ViewModel = viewModel, Category = mediaCategory };
                    // Navigation completes as soon as the page is shown, so the finally below
                    // clears the flags immediately. ProcessMediaSource sets them again when the
                    // selection message arrives.
                    await _navigationService.NavigateToAsync<SelectMediaSourceViewModel>(details, false);
                }
                else if (CrossMedia.Current.IsPickPhotoSupported)
                {
                    // goBack is false here because no selection page was pushed.
                    await PickPhotoAndUploadAsync(oid, mediaCategory, false);
                    await SendRefreshProfileImageAsync(viewModel, oid);
                }
                else if (CrossMedia.Current.IsTakePhotoSupported)
                {
                    await TakePhotoAndUploadAsync(oid, mediaCategory, false);
                    await SendRefreshProfileImageAsync(viewModel, oid);
                }
                else
                {
                    await _dialogService.ShowDialogAsync(AppResources.MediaDeviceUnsupported);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "Category", nameof(SelectAndUploadMediaAsync) },
                    { "Type", "ProcessMediaSource" },
                    { "Message", $"Error processing media. {ex?.Message}" }
                });
            }
            finally
            {
                _processing = false;
                viewModel.IsBusy = false;
            }
        }

        private async Task<UserMediaDto> PickPhotoAndUploadAsync(Guid oid, MediaCategory mediaCategory, bool goBack)
        {
            var pickMediaOptions = new PickMediaOptions() { PhotoSize = PhotoSize.Medium };
            // The picker yields null when the user cancels, in which case nothing is uploaded. The
            // using statement disposes the file after the upload.
            using var selectedImage = await CrossMedia.Current.PickPhotoAsync(pickMediaOptions);

            if (selectedImage is not null)
            {
                if (goBack)
                    await _navigationService.NavigateBackAsync();

                await UploadMediaAsync(oid, mediaCategory, selectedImage);
            }

            return default;
        }

        private async Task<UserMediaDto> TakePhotoAndUploadAsync(Guid oid, MediaCategory mediaCategory, bool goBack)
        {
            var mediaOptions = new StoreCameraMediaOptions()
            {
                AllowCropping = true,
                PhotoSize = PhotoSize.Medium,
                SaveToAlbum = true
            };

            // The camera allows cropping and also saves a copy to the device album.
            using var selectedImage = await CrossMedia.Current.TakePhotoAsync(mediaOptions);

            if (selectedImage is not null)
            {
                if (goBack)
                    await _navigationService.NavigateBackAsync();

                await UploadMediaAsync(oid, mediaCategory, selectedImage);
            }

            return default;
        }

        private async Task<UserMediaDto> UploadMediaAsync(Guid oid, MediaCategory mediaCategory, MediaFile mediaFile)
        {
            if (mediaFile is null)
                return null;

            var filename = Path.GetFileName(mediaFile.Path);
            // The MIME type is looked up from the file extension alone, so a file named
            // "photo.jpg" is judged by ".jpg" and not by its contents.
            var mime = MimeTypeMap.GetMimeType(Path.GetExtension(filename));

            // An unsupported type shows a dialog and returns null without calling the upload
            // service.
            if (!MimeTypeMap.IsSupportedImage(mime))
            {
                await _dialogService.ShowDialogAsync(AppResources.UnsupportedImage);
                return null;
            }

            // The rotated stream, the file name and the MIME type are bundled so the media service
            // can send them as one file parameter.
            var streamParam = new FileParameter(mediaFile.GetStreamWithImageRotatedForExternalStorage(), filename, mime);
            return await _mediaService.UploadMediaAsync(oid, streamParam, mediaCategory);
        }

        private async Task SendRefreshProfileImageAsync(ViewModelBase viewModel, Guid oid)
        {
            // The current culture's name, for example "en-US", is passed along with the user id.
            UserDetailsDto userDetails = await _valbevexApiClient.GetUserDetailsAsync(oid, CultureInfo.CurrentCulture.ToString());

            if (userDetails is not null)
            {
                // The view model is the sender and "UserDetailsDto" is the message name, so
                // subscribers filtering on either receive the new details. Nothing is sent when
                // the lookup returns null.
                MessagingCenter.Send(viewModel, nameof(UserDetailsDto), userDetails);
            }
        }
    }

    /// <summary>
    /// Carries the request context to the selection page and back in its message. Camera chooses
    /// camera over gallery in ProcessMediaSource, and it is left false when created in
    /// SelectAndUploadMediaAsync.
    /// </summary>
    public class MediaSourceDetails
    {
        public Guid UserOid { get; set; }
        public ViewModelBase ViewModel { get; set; }
        public MediaCategory Category { get; set; }
        public bool Camera { get; set; }
    }
}
