/*
 * Backs a screen that edits an activity and starts a timer for it. The constructor fills the hour
 * (0–23) and minute (0–59) pickers, and InitializeAsync then runs once: it loads either an
 * Activity passed as navigation data or the defaults. Starting maps this view model through
 * AutoMapper into an ActivityTimerDto, replaces its duration with the picker selection, adds the
 * current location, calls the API, broadcasts the returned timer and switches to the Home tab.
 * Deleting asks for confirmation and calls the static DeleteActivity, which broadcasts
 * "ActivityDeleted" and returns true only when the API call succeeds.
 */
using AutoMapper;
using Valbevex.Domain;
using Valbevex.Domain.Models;
using Valbevex.Domain.Parameters;
using GarleRex.Enumerations;
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GarleRex.ViewModels
{

    public class ActivityViewModel : ViewModelBase
    {
        private readonly IGeolocationService _geolocationService;
        private readonly IMapper _mapper;

        private string _deleteText;
        private bool _existingActivity;

        private string _name;
        private ItemDto _selectedHours;

        private ItemDto _selectedminutes;

        private bool _highRisk;

        /// <summary>
        /// Makes InitializeAsync take effect once per instance, so returning to the page does not
        /// overwrite edits.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Blocks a second OnStart while one is still awaiting; async void handlers can overlap
        /// when the button is tapped repeatedly.
        /// </summary>
        private bool _isStarting;

        /// <summary>
        /// Each get builds a new Command, so CanExecute is evaluated when a binding reads the
        /// property.
        /// </summary>
        public ICommand CancelCommand => new Command(OnCancel);
        public ICommand StartCommand => new Command(OnStart, () => !IsBusy);
        public ICommand DeleteActivityCommand => new Command(OnDeleteActivity, CanDeleteActivity);

        public ObservableCollection<ItemDto> Hours { get; set; } = new ObservableCollection<ItemDto>();
        public ObservableCollection<ItemDto> Minutes { get; set; } = new ObservableCollection<ItemDto>();

        public ActivityViewModel(INavigationService navigationService
            , IDialogService dialogService
            , ISettingsService settingsService
            , IGeolocationService geolocationService
            , IValbevexApiClientService valbevexApiClientService
            , IAuthenticationService authenticationService
            , IMapper mapper) : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.ActivityTitle;

            _geolocationService = geolocationService;
            _mapper = mapper;

            LoadHoursAndMinutes();
        }

        public int? ActivityId { get; set; }

        public string DeleteText
        {
            get => _deleteText;
            set => SetProperty(ref _deleteText, value);
        }

        public bool ExistingActivity
        {
            get => _existingActivity;
            // Raising PropertyChanged for DeleteActivityCommand makes the binding fetch a new
            // Command, which re-reads CanDeleteActivity against the new value.
            set => SetProperty(ref _existingActivity, value, onChanged: () => OnPropertyChanged(nameof(DeleteActivityCommand)));
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public ItemDto SelectedHours
        {
            get => _selectedHours;
            set => SetProperty(ref _selectedHours, value);
        }

        public ItemDto SelectedMinutes
        {
            get => _selectedminutes;
            set => SetProperty(ref _selectedminutes, value);
        }

        public bool HighRisk
        {
            get => _highRisk;
            set => SetProperty(ref _highRisk, value);
        }


        public override async Task InitializeAsync(object data)
        {
            if (_initialized)
                return;

            _initialized = true;

            var activity = data as Activity;

            if (activity != null)
            {
                ExistingActivity = true;

                DeleteText = AppResources.ButtonDelete;

                ActivityId = activity.Id;
                Name = activity.Name;
                HighRisk = activity.HighRisk;

                // Splits minutes into picker values, e.g. Duration 135 gives Floor(2.25) = "2"
                // hours and 135 % 60 = "15" minutes.
                string hours = Math.Floor(activity.Duration / 60.0).ToString();

                string minutes = (activity.Duration % 60).ToString();

                // Matching uses Value.ToString(), not the zero-padded label, so "2" finds the item
                // labelled "02". A duration of 24 hours or more finds no hour and leaves
                // SelectedHours null.
                SelectedHours = Hours.FirstOrDefault(h => h.Value.ToString() == hours);
                SelectedMinutes = Minutes.FirstOrDefault(m => m.Value.ToString() == minutes);
            }
            else
            {
                // A new activity has no delete button text, and CanDeleteActivity stays false.
                DeleteText = "";

                // Defaults a new activity to 1 hour 0 minutes.
                SelectedHours = Hours.FirstOrDefault(h => h.Value.ToString() == "1");
                SelectedMinutes = Minutes.FirstOrDefault();
            }
            await Task.FromResult(0);
        }

        private void LoadHoursAndMinutes()
        {
            for (int i = 0; i < 24; i++)
            {
                // Label is zero-padded ("00" to "23") while Value keeps the int that GetDuration
                // casts back.
                Hours.Add(new ItemDto(i.ToString("00"), i));
            }

            for (int i = 0; i < 60; i++)
            {
                Minutes.Add(new ItemDto(i.ToString("00"), i));
            }
        }

        private int GetDuration()
        {
            // Inverse of the split in InitializeAsync, e.g. 2 hours and 15 minutes give 2 * 60 +
            // 15 = 135. A null selection throws here, which OnStart catches as a start error.
            return ((int)SelectedHours.Value * 60) + (int)SelectedMinutes.Value;
        }

        #region Command Handlers

        private async void OnCancel()
        {
            await _navigationService.NavigateBackAsync();
        }

        private async void OnDeleteActivity()
        {
            if (ActivityId.HasValue)
            {
                // Stops before the confirmation dialog when the connectivity check fails.
                if (!await CheckConnectivityAsync(true))
                    return;

                if (await _dialogService.ConfirmAsync(AppResources.DeleteActivity + "?", "", AppResources.ButtonOK, AppResources.ButtonCancel))
                {
                    try
                    {
                        // IsBusy covers only the API call, and the finally clears it even if
                        // navigation throws.
                        IsBusy = true;

                        // Navigates back only on success. On failure DeleteActivity has already
                        // shown its own dialog.
                        if (await DeleteActivity(ActivityId.Value, this))
                        {
                            await _navigationService.NavigateBackAsync();
                        }
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the calling view model, so any ViewModelBase can delete an activity using its API
        /// client and dialog service. It returns true on success and false after any caught
        /// failure.
        /// </summary>
        public static async Task<bool> DeleteActivity(int activityId , ViewModelBase view)
        {
            try
            {
                await view.ValbevexApiClient.DeleteActivityAsync(App.UserOid, activityId, CultureInfo.CurrentCulture.ToString());
                // Sent only after the API call returns, with the caller as sender and the id as
                // payload, so subscribers can drop the activity.
                MessagingCenter.Send<ViewModelBase, int>(view, "ActivityDeleted", activityId);
                return true;
            }
            catch (Services.ApiException<Valbevex.Domain.Errors.JsonError> ex)
            {
                // A 409 conflict shows the server's own message from the JSON error body. Other
                // statuses are tracked and get the generic message.
                if (ex.StatusCode == 409)
                {
                    await view.DialogService.ShowDialogAsync(ex.Result.Error.Message, null, null);
                }
                else
                {
                    Valbevex.Web.Helpers.ExceptionHelper.TrackError(ex, MethodBase.GetCurrentMethod());

                    await view.DialogService.ShowDialogAsync(AppResources.ErrorDeletingActivity, null, null);
                }
            }
            catch (Services.ApiException aex)
            {
                // 401 is recorded as an analytics event instead of a tracked error. Either way the
                // user sees the generic delete error.
                if (aex.StatusCode == 401)
                {
                    Analytics.TrackEvent("DeleteActivity Unauthorized", new Dictionary<string, string> {
                        { "Category", "ActivityViewModel" }, { "Type", "DeleteActivity" }, { "Message", $"Error deleting activity. {aex?.Message}" }
                    });
                }
                else
                    Valbevex.Web.Helpers.ExceptionHelper.TrackError(aex, MethodBase.GetCurrentMethod());

                await view.DialogService.ShowDialogAsync(AppResources.ErrorDeletingActivity, null, null);

            }
            catch (Exception ex)
            {
                // Any other exception is tracked and reported the same way, so callers only need
                // the boolean.
                Valbevex.Web.Helpers.ExceptionHelper.TrackError(ex, MethodBase.GetCurrentMethod());

                await view.DialogService.ShowDialogAsync(AppResources.ErrorDeletingActivity, null, null);
            }

            return false;
        }

        private bool CanDeleteActivity()
        {
            return ExistingActivity;
        }

        private async void OnStart()
        {
            // The flag is checked and set before the first await, so a second tap returns at once.
            if (_isStarting)
                return;

            _isStarting = true;
            try
            {
                // An early return here still reaches the finally, which resets both flags.
                if (!await CheckConnectivityAsync(true))
                    return;

                IsBusy = true;
                ActivityTimerDto activityTimerDto = null;

                try
                {
                    // AutoMapper reads this view model's properties. If mapping or GetDuration
                    // fails, the method shows the start error and returns without calling the API.
                    activityTimerDto = _mapper.Map<ActivityTimerDto>(this);
                    activityTimerDto.Duration = GetDuration();
                }
                catch (Exception ex)
                {
                    Valbevex.Web.Helpers.ExceptionHelper.TrackError(ex, MethodBase.GetCurrentMethod());
                    await _dialogService.ShowDialogAsync(AppResources.ErrorStartingActivity, null, null);
                    return;
                }
                // Set on each start request.
                activityTimerDto.UpdateAcivity = true;

                var startActivityTimerParameter = new StartActivityTimerParameter
                {
                    ActivityTimerDto = activityTimerDto,
                    LocationDto = await _geolocationService.GetCurrentLocationDtoAsync()
                };

                ActivityTimer activityTimer = await ValbevexApiClient.StartActivityTimerAsync(App.UserOid, CultureInfo.CurrentCulture.ToString(),
                    startActivityTimerParameter);

                // Subscribers must listen for this exact message name, spelled "ActvityTimer".
                MessagingCenter.Send<ViewModelBase, ActivityTimer>(this, "ActvityTimer", activityTimer);

                // Switches to Home first, then resets the Activities tab so this page is no longer
                // on its stack.
                await _navigationService.NavigateToTabAsync(TabItemType.Home, true);
                await _navigationService.PopTabToRootAsync(TabItemType.Activities);

            }
            catch (Services.ApiException<Valbevex.Domain.Errors.JsonError> ex)
            {
                // 409 with a JSON error body shows the server's message. Other statuses with that
                // body are tracked and get the generic start error.
                if (ex.StatusCode == 409)
                {
                    await _dialogService.ShowDialogAsync(ex.Result.Error.Message, null, null);
                }
                else
                {
                    Valbevex.Web.Helpers.ExceptionHelper.TrackError(ex, MethodBase.GetCurrentMethod());
                    await _dialogService.ShowDialogAsync(AppResources.ErrorStartingActivity, null, null);
                }
            }
            catch (Services.ApiException aex)
            {
                // 422 bodies are parsed as UnprocessableEntityError for their message. A plain 409
                // shows the raw response text, and 401 only logs an analytics event. Any other
                // status is tracked without showing a dialog.
                if (aex.StatusCode == 422)
                {
                    Valbevex.Domain.Errors.UnprocessableEntityError unprocessableEntityError = JsonConvert.DeserializeObject<Valbevex.Domain.Errors.UnprocessableEntityError>(aex.Response);
                    await _dialogService.ShowDialogAsync(unprocessableEntityError.Message, null, null);
                    return;
                }
                else if (aex.StatusCode == 409)
                {
                    await _dialogService.ShowDialogAsync(aex.Response, null, null);
                    return;
                }
                else if (aex.StatusCode == 401)
                {
                    Analytics.TrackEvent("ActivityViewModel[OnStart] Unauthorized", new Dictionary<string, string> {
                        { "Category", "ActivityViewModel" }, { "Type", "OnStart" }, { "Message", $"Error during timer start. {aex?.Message}" }
                    });
                    return;
                }

                Valbevex.Web.Helpers.ExceptionHelper.TrackError(aex, MethodBase.GetCurrentMethod());
            }
            catch (Exception ex)
            {
                Valbevex.Web.Helpers.ExceptionHelper.TrackError(ex, MethodBase.GetCurrentMethod());

                await _dialogService.ShowDialogAsync(AppResources.ErrorStartingActivity, null, null);
            }
            finally
            {
                // Runs on every exit, including the early returns, so the Start button and the
                // re-entry guard are always released.
                IsBusy = false;
                _isStarting = false;
            }
        }

        #endregion
    }
}
