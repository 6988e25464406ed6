/*
 * Lets the user pick the camera or the gallery as a media source and publishes that choice.
 * InitializeAsync keeps a MediaSourceDetails passed in as navigation data, on its first call only.
 * Each command sets the Camera flag on that same object and sends it through MessagingCenter under
 * "SelectMediaSource", with this view model as sender, so subscribers get the object with the flag
 * filled in.
 */
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;
using Valbevex.Domain.Models;
using AutoMapper;
using Xamarin.Essentials;
using GarleRex.Validations;
using Microsoft.AppCenter.Crashes;
using Valbevex.Domain;
using Valbevex.Domain.Helpers;
using Microsoft.AppCenter.Analytics;

namespace GarleRex.ViewModels
{
    public class SelectMediaSourceViewModel : ViewModelBase
    {
        #region members

        /// <summary>
        /// Set after the first yield, so later InitializeAsync calls keep the details from the
        /// first one.
        /// </summary>
        bool _initialized = false;

        #endregion

        #region constructor

        public SelectMediaSourceViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IValbevexApiClientService valbevexApiClientService,
            IAuthenticationService authenticationService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.SelectMediaSource;
        }

        public override async Task InitializeAsync(object data)
        {
            // Yields control before anything else runs, so the caller gets back an incomplete task
            // and the rest runs as a continuation.
            await Task.Yield();

            if (_initialized)
                return; // only first time
            _initialized = true;

            // Any other kind of data leaves MediaDetails null, and both commands read it, so they
            // need this navigation data first.
            if (data is MediaSourceDetails m)
                MediaDetails = m;
        }
        #endregion

        #region properties

        private MediaSourceDetails MediaDetails { get; set; }

        /// <summary>
        /// The getter creates a new Command each time it is read.
        /// </summary>
        public ICommand UseCameraSourceCommand => new Command(OnUseCameraSource);

        public ICommand UseGallerySourceCommand => new Command(UseGallerySource);
        #endregion

        #region method

        public override string ToString()
        {
            return base.ToString();
        }

        protected override void AddValidations()
        {
            base.AddValidations();
        }

        private async void OnUseCameraSource()
        {
            MediaDetails.Camera = true;
            MessagingCenter.Send(this, "SelectMediaSource", MediaDetails);
            await Task.Yield();
        }

        private async void UseGallerySource()
        {
            MediaDetails.Camera = false;
            MessagingCenter.Send(this, "SelectMediaSource", MediaDetails);
            await Task.Yield();
        }
        #endregion

        #region event
        #endregion

    }
}
