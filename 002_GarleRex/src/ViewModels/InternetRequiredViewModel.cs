/*
 * Shown when the app starts without internet. Retry hides its button, marks the page busy and
 * reruns the navigation service's start, then restores both whatever the outcome. Failures go to
 * App Center crash tracking, not to the user.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{
    /// <summary>
    /// Shown at start without internet access; Retry runs the start again.
    /// </summary>
    public class InternetRequiredViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts true so the Retry button is visible when the page first appears.
        /// </summary>
        private bool _showRetry = true;

        public InternetRequiredViewModel(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
        }

        public bool ShowRetry
        {
            get => _showRetry;
            set => SetProperty(ref _showRetry, value);
        }

        public ICommand RetryCommand => new Command(OnRetry);

        private async void OnRetry()
        {
            // Hiding the button first stops a second tap from starting another run while one is
            // still in progress.
            ShowRetry = false;
            IsBusy = true;
            try
            {
                await _navigationService.InitializeAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                    { "Category", nameof(InternetRequiredViewModel) },
                    { "Type", nameof(OnRetry) },
                    { "Message", ex.Message }
                });
            }
            finally
            {
                // In finally so the button comes back even when the start throws.
                IsBusy = false;
                ShowRetry = true;
            }
        }
    }
}
