/*
 * Base view model that combines property-change notification and a dirty flag, connectivity
 * checks, fetching and broadcasting of user details, and reflection-driven validation. The
 * constructor subscribes to the "UserDetailsDto" message and gets the API client. It then hooks
 * every public validatable property so that its edits mark the view model dirty, and finally calls
 * the AddValidations hook. DisposeAsync undoes the subscription and the hooks. GetUserDetailsAsync
 * fetches or accepts user details, updates App-wide flags, and sends the details and a derived
 * circle-item list over MessagingCenter. Every live instance receives the details message and
 * updates HasUserData.
 */
using Valbevex.Domain;
using Valbevex.Domain.Errors;
using Valbevex.Domain.Models;
using GarleRex.Models;
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.Validations;
using Xamarin.Essentials;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Device = Xamarin.Forms.Device;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace GarleRex.ViewModels.Base
{
    public class ViewModelBase : INotifyPropertyChanged, IDisposableAsync
    {
        protected readonly INavigationService _navigationService;
        protected readonly IDialogService _dialogService;
        protected readonly IValbevexApiClientService _valbevexApiClientService;
        protected readonly IAuthenticationService _authenticationService;

        private ValbevexApiClient _valbevexApiClient;

        /// <summary>
        /// Set by every effective SetProperty change and by any change event from a hooked
        /// validatable object; only ClearIsDirty resets it.
        /// </summary>
        private bool _isDirty = false;

        private bool _isRefreshing = false;
        private bool isBusy;
        private string title = string.Empty;

        private bool _hasUserData;

        /// <summary>
        /// A new Command is built on every read; executing it validates the object passed as the
        /// command parameter and discards the result.
        /// </summary>
        public ICommand ValidateCommand => new Command<IValidatableObject>(OnValidate);
        public bool IsDirty => _isDirty;

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }
        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        public bool HasUserData
        {
            get => _hasUserData;
            set => SetProperty(ref _hasUserData, value);
        }

        public ViewModelBase(INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService, IAuthenticationService authenticationService)
        {
            // Listens to messages from any ViewModelBase sender, this one included, so each live
            // instance updates HasUserData whenever any of them publishes user details.
            MessagingCenter.Subscribe<ViewModelBase, UserDetailsDto>(this, "UserDetailsDto", (view, user) =>
            {
                HasUserData = user != null;
            });

            _navigationService = navigationService;
            _dialogService = dialogService;
            _valbevexApiClientService = valbevexApiClientService;
            // The client is fetched once here and reused for the life of the view model.
            _valbevexApiClient = valbevexApiClientService.GetClient();
            _authenticationService = authenticationService;

            // Hooks the objects the properties hold right now; a property still null here makes
            // this line throw, so derived classes must set them in initializers, which run before
            // this base constructor.
            GetAllValidatableObjects().ForEach(p => (p.GetValue(this) as IValidatableObject).PropertyChanged += ValidatableObject_PropertyChanged);

            // Being virtual and called from the base constructor, an override runs before the
            // derived constructor body and can rely only on state set by initializers.
            AddValidations();
        }

        public async Task<bool> CheckConnectivityAsync(bool useDialog = false, bool navigateBack = false)
        {
            // Only full Internet access counts; any other NetworkAccess value takes the failure
            // path.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet) //available
            {
                await Task.FromResult(0);
                return true;
            }

            if (useDialog)
            {
                // The dialog and optional back navigation are posted to the main thread without
                // being awaited, so false returns before the user dismisses the dialog; navigation
                // waits for that dismissal.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await _dialogService.ShowDialogAsync(AppResources.NoInternetConnection);
                    if (navigateBack)
                    {
                        await _navigationService.NavigateBackAsync();
                    }
                });
            }
            else
            {
                // The toast is shown from the calling thread; only the back navigation is
                // marshalled to the main thread.
                _dialogService.ShowToast(AppResources.NoInternetConnection);
                if (navigateBack)
                {
                    Device.BeginInvokeOnMainThread(async () => await _navigationService.NavigateBackAsync());
                }
            }
            return false;
        }

        public virtual Task InitializeAsync(object data)
        {
            // Default does nothing; derived view models override it to use data.
            return Task.FromResult(false);
        }
        public void ClearIsDirty()
        {
            _isDirty = false;
            OnPropertyChanged(nameof(IsDirty));
        }

        protected void SetDirty()
        {
            _isDirty = true;
            OnPropertyChanged(nameof(IsDirty));
        }

        public bool WasDisposed { get; set; }
        #region IDisposable
        public virtual async Task DisposeAsync()
        {
            // A repeat call returns at once while WasDisposed stays true, so the unsubscribe and
            // unhooking are not repeated.
            if (WasDisposed)
            {
                return;
            }
            MessagingCenter.Unsubscribe<ViewModelBase, UserDetailsDto>(this, "UserDetailsDto");


            // Unhooks the objects the properties hold at dispose time, mirroring the constructor.
            GetAllValidatableObjects().ForEach(p => (p.GetValue(this) as IValidatableObject).PropertyChanged -= ValidatableObject_PropertyChanged);

            WasDisposed = true;

            await Task.FromResult(0);
        }

        #endregion

        #region Public Properties
        public IValbevexApiClient ValbevexApiClient => _valbevexApiClient;
        public IDialogService DialogService => _dialogService;
        public IAuthenticationService AuthenticationService => _authenticationService;
        public INavigationService NavigationService => _navigationService;

        public async Task<UserDetailsDto?> GetUserDetailsAsync(UserDetailsDto? result = null)
        {
            try
            {
                // A caller that already holds details passes them in to skip the network fetch;
                // they are still processed and broadcast.
                if (result == null)
                {
                    result = await ValbevexApiClient.GetUserDetailsAsync(App.UserOid, CultureInfo.CurrentCulture.ToString());
                }

                // Errors raised while processing and broadcasting land in the same catch blocks as
                // fetch errors.
                await ProcessUserDetails(result);

            }
            catch (ApiException<JsonError> jsonNotFound) when (jsonNotFound.StatusCode == 404)  //Keep this error and rethrow
            {
                // Only a 404 (user not found) escapes. Other statuses of this type are tracked
                // below, and the current result is returned.
                throw;
            }
            catch (ApiException apiException)
            {
                // Unauthorized is recorded as an analytics event, not an error report; the method
                // then returns result, which is still null if the fetch itself failed.
                if (apiException.StatusCode == 401)
                {
                    Analytics.TrackEvent("GetUserDetailsAsync Unauthorized",
                        new Dictionary<string, string> {
                            { "Category", nameof(ViewModelBase) },
                            { "Type", "GetUserDetailsAsync" },
                            { "Message", AppResources.ErrorGettingUser + ". " + apiException.Message }
                        });
                }
                else
                {
                    Crashes.TrackError(apiException, new Dictionary<string, string> {
                    { "Category", nameof(ViewModelBase) },
                    { "Type", "GetUserDetailsAsync" },
                    { "Message", AppResources.ErrorGettingUser + ". "+ apiException.Message }
                });
                }
            }
            catch (Exception e) //Just catch everything for analytics
            {
                Crashes.TrackError(e, new Dictionary<string, string> {
                    { "Category", nameof(ViewModelBase) },
                    { "Type", "GetUserDetailsAsync" },
                    { "Message", AppResources.ErrorGettingUser + ". "+ e.Message }
            });
            }
            // Apart from the rethrown 404, failures never propagate: callers get null when nothing
            // was fetched or passed in, so they must check for it.
            return result;
        }

        /// <summary>
        /// Runs one call to the server, then refreshes and broadcasts the user details. A 409 shows
        /// the server's message; any other failure is tracked and shows errorMessage. True when the
        /// call went through.
        /// </summary>
        public async Task<bool> CallAndRefreshUserDetailsAsync(string apiCall, string errorMessage, Func<Task> call)
        {
            try
            {
                // The finally block clears this on every path, including the early return of true;
                // like any SetProperty change, it also marks the view model dirty.
                IsBusy = true;
                await call();
                // GetUserDetailsAsync swallows most failures, so a failed refresh still yields
                // true; only its rethrown 404 reaches the general catch below, which reports
                // errorMessage and returns false.
                await GetUserDetailsAsync();
                return true;
            }
            catch (ApiException<JsonError> apiException) when (apiException.StatusCode == 409)
            {
                // User message in validation JSON:
                await _dialogService.ShowDialogAsync(apiException.Result.Error.Message);
            }
            catch (Exception ex)
            {
                // apiCall doubles as the tracking type, and the trailing space separates
                // errorMessage from the exception text that TrackApiError appends.
                TrackApiError(ex, apiCall, apiCall, errorMessage + " ");
                await _dialogService.ShowDialogAsync(errorMessage);
            }
            finally
            {
                IsBusy = false;
            }
            return false;
        }

        /// <summary>
        /// A 401 is logged as the analytics event "{apiCall} Unauthorized", anything else as an
        /// error report; message is followed by the exception's message.
        /// </summary>
        public void TrackApiError(Exception ex, string apiCall, string type, string message)
        {
            // Category is the runtime class name, so reports name the derived view model; for
            // example, message "Save failed " with exception text "Timeout" gives "Save failed
            // Timeout".
            var properties = new Dictionary<string, string> { { "Category", GetType().Name }, { "Type", type }, { "Message", message + ex.Message } };
            if (ex is ApiException apiException && apiException.StatusCode == 401)
                Analytics.TrackEvent(apiCall + " Unauthorized", properties);
            else
                Crashes.TrackError(ex, properties);
        }

        /// <summary>
        /// Merges the user's circle members, the circles the user belongs to, and pending invites
        /// into one list, pairing a member and a membership that refer to the same other user into
        /// a single item.
        /// </summary>
        private List<CircleItemDto> GetCircleItemsFromUserDetails(UserDetailsDto user)
        {
            List<CircleItemDto> circleOptions = new List<CircleItemDto>();


            // The three collections themselves must be non-null; null entries, and members or
            // memberships without their user, are skipped.
            foreach (var circleMember in user.CircleMembers)
            {
                if (circleMember != null && circleMember.Member != null)
                {
                    var circleItemDto = new CircleItemDto() { CircleMember = circleMember, MemberId = circleMember.Member!.Id, UserId = circleMember.UserId };
                    circleItemDto.CircleMemberBase.User = circleMember.Member;
                    circleOptions.Add(circleItemDto);
                }
            }
            foreach (var memberOf in user.MemberOfCircles)
            {
                if (memberOf != null && memberOf.User != null)
                {
                    // A MemberOfCircles entry whose User.Id is 5 joins an existing item with
                    // MemberId 5 instead of adding a second one. With id 7 and no match, a new
                    // item with MemberId 7 is added. If several items share the id, the first one
                    // wins.
                    var summary = circleOptions.FirstOrDefault(ci => ci.MemberId == memberOf.User.Id);
                    if (summary != null)
                    {
                        summary.MemberOfCircle = memberOf;
                    }
                    else
                    {
                        circleOptions.Add(new CircleItemDto() { MemberId = memberOf.User.Id, MemberOfCircle = memberOf, UserId = memberOf.MemberId });
                    }
                }
            }

            foreach (var invite in user.Invites)
            {
                if (invite != null)
                {
                    // Invites are always appended as separate items without a MemberId and are
                    // never merged.
                    circleOptions.Add(new CircleItemDto() { CircleInvite = invite, UserId = invite.UserId });
                }
            }
            return circleOptions;
        }

        private async Task ProcessUserDetails(UserDetailsDto? userDetailsDto)
        {
            if (userDetailsDto != null)
            {
                // App-wide flags are updated before the messages go out, so subscribers see the
                // new values.
                App.UserIsPro = userDetailsDto.IsPro;
                App.UserHasWellnessCheck = userDetailsDto.WellnessCheck != null;
                // Details are sent before the derived circle items; both messages carry this
                // instance as sender.
                MessagingCenter.Send(this, "UserDetailsDto", userDetailsDto);
                MessagingCenter.Send(this, "CircleItemDtos", GetCircleItemsFromUserDetails(userDetailsDto));
            }
            await Task.FromResult(0);
        }
        #endregion

        #region Validation
        protected virtual void AddValidations() { }

        protected List<PropertyInfo> GetAllValidatableObjects()
        {
            // GetType() gives the runtime type, so validatable properties declared on derived view
            // models are included.
            return GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => typeof(IValidatableObject).IsAssignableFrom(p.PropertyType))
                .ToList();
        }

        protected bool Validate()
        {
            bool isValid = true;
            foreach (var property in GetAllValidatableObjects())
            {
                // &= does not short-circuit, so every object is validated and can show its
                // messages even after an earlier one fails; with no validatable properties the
                // result is true. Validate is looked up on the declared property type and invoked
                // on the current value.
                isValid &= (bool)property.PropertyType
                    .GetMethod(nameof(IValidatableObject.Validate))
                    .Invoke(property.GetValue(this, null), null);
            }
            return isValid;
        }

        private void ValidatableObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetDirty();
        }

        private void OnValidate(IValidatableObject validatableObject)
        {
            validatableObject.Validate();
        }
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An equal value returns false with no event and no dirty flag. Otherwise the value is
        /// stored, onChanged runs, then PropertyChanged fires and the view model is marked dirty,
        /// so even IsBusy or Title changes set IsDirty.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
            {
                return false;
            }

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            SetDirty();
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
