/*
 * Supplies the device's current location as a LocationDto, but only while the latest user details
 * received through MessagingCenter carry the SendGPS setting. The constructor subscribes to those
 * messages, and ProcessUserDetails turns the SendGPS flag on or off from them.
 * GetCurrentLocationDtoAsync asks GetCurrentPositionAsync for a position and maps it with
 * AutoMapper. That lookup tries the last known fix, then a fresh fix using the precision from
 * settings. Location failures are turned into null results, with a toast when location services
 * are off and a crash report otherwise. Dispose removes the subscription.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Valbevex.Domain;
using Valbevex.Domain.Models;
using Xamarin.Forms;
using Valbevex.Domain.Helpers;
using System.Collections.Generic;
using AutoMapper;
using GarleRex.Resources;

namespace GarleRex.Services
{
    public class GeolocationService : IGeolocationService, IDisposable
    {
        /// <summary>
        /// Static, so it is shared by every instance: only the first position request in the
        /// process skips the cached fix and goes straight to a fresh one.
        /// </summary>
        private static bool _firstTime = true;
        private readonly ISettingsService _settingsService;
        private readonly IDialogService _dialogService;
		private readonly IMapper _mapper;

        /// <summary>
        /// Starts false, so both lookups return null until user details that include SendGPS have
        /// been received.
        /// </summary>
        private bool _sendGPS;
        public GeolocationService(ISettingsService settingsService, IDialogService dialogService, IMapper mapper)
        {
            _settingsService = settingsService;
            _dialogService = dialogService;
			_mapper = mapper;

            // Any ViewModelBase sending a UserDetailsDto under this message name updates the flag;
            // the subscription lasts until Dispose unsubscribes.
            MessagingCenter.Subscribe<ViewModels.Base.ViewModelBase, UserDetailsDto>(this, nameof(UserDetailsDto), (view, user) =>
            {
                ProcessUserDetails(user);
                return;
            });
        }

		private async Task<Location> GetCurrentPositionAsync()
        {
            if (_sendGPS)
            {
                Location position = null;
                try
                {
                    // Skip the last known location the 1st time this is requested after App is launched
                    if (!_firstTime)
                    {
                        // The cached fix can be null, in which case the fresh request below runs.
                        position = await Geolocation.GetLastKnownLocationAsync();
                    }
                    else
                    {
                        _firstTime = false;
                    }

                    // If no location was found before, try again to get location
                    if (position == null)
                    {
						// The stored setting is cast straight to GeolocationAccuracy, so it must
						// hold one of that enum's numeric values.
						var accuracy = (GeolocationAccuracy)_settingsService.GetGpsPrecision();

						// Waits at most 15 seconds for a fix.
						position = await Geolocation.GetLocationAsync(new GeolocationRequest
						{
							DesiredAccuracy = accuracy,
							Timeout = TimeSpan.FromSeconds(15)
						});
                    }
                }
				catch (FeatureNotEnabledException fneEx)
				{
					// The toast is shown, position stays null and the method returns null.
					_dialogService.ShowToast(AppResources.LocationServicesNotEnabled);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", "GetCurrentPositionAsync" }, { "Type", "Exception" }, { "Message", "Unable to get location. " + ex.Message } });
                }

                if (position == null)
                {
                    return null;
                }

                return position;
            }

            return null;
        }

        /// <summary>
        /// Reverse-geocodes a position into placemarks, returning null instead of throwing on
        /// failure.
        /// </summary>
        private async Task<IEnumerable<Placemark>> GetAddressAsync(Location position)
        {
            try
            {
                return await Geocoding.GetPlacemarksAsync(position);
            }
            catch (FeatureNotEnabledException fneEx)
            {
                _dialogService.ShowToast(AppResources.LocationServicesNotEnabled);
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                Crashes.TrackError(fnsEx, new Dictionary<string, string> { { "Category", "GetPlacemarksAsync" }, { "Type", "FeatureNotSupportedException" }, { "Message", "GetPlacemarksAsync - FeatureNotSupportedException: " + fnsEx?.Message } });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Category", "GetPlacemarksAsync" }, { "Type", "Exception" }, { "Message", "GetPlacemarksAsync - Exception: " + ex?.Message } });
            }

            return null;
        }

		#region Public Methods

		public async Task<LocationDto> GetCurrentLocationDtoAsync()
        {
            if (_sendGPS)
            {
				var location = await GetCurrentPositionAsync();
				if(location != null)
                {
					return _mapper.Map<LocationDto>(location);
                }
            }

            return null;
        }

		#endregion

		#region MessagingCenter

        private void ProcessUserDetails(UserDetailsDto user)
        {
            // A null message leaves the previous flag value in place.
            if (user != null)
            {
                _sendGPS = user.UserSettings.HasSetting(UserSettings.SendGPS);
            }
        }

		#endregion

		#region IDisposable

        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (disposed)
                return;

            if (disposing)
            {
                MessagingCenter.Unsubscribe<ViewModels.Base.ViewModelBase, UserDetailsDto>(this, nameof(UserDetailsDto));
            }
            
            disposed = true;
        }

		#endregion
    }
}
