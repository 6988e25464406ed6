/*
 * Builds the settings menu list and navigates to the page behind a tapped item. The list is built
 * on first initialization and rebuilt whenever a UserDetailsDto message arrives through
 * MessagingCenter, so entries that depend on the user's account flags follow the latest user
 * details. The subscription is made in the constructor and removed in DisposeAsync.
 */
using Valbevex.Domain.Models;
using GarleRex.Enumerations;
using GarleRex.Models;
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels.Base;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using MenuItem = GarleRex.Models.MenuItem;

namespace GarleRex.ViewModels
{
    public class SettingsMenuViewModel : ViewModelBase
    {
        #region Private members
        private ObservableCollection<MenuItem> _menuItems;

        /// <summary>
        /// Makes InitializeAsync build the menu only once; later rebuilds come only from the
        /// message subscription.
        /// </summary>
        private bool _initialized;
        #endregion Private members

        #region Constructor

        public SettingsMenuViewModel(IAuthenticationService authenticationService, INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService) 
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            Title = AppResources.SettingsTitle;
            SettingsMenuItems = new ObservableCollection<MenuItem>();


            // Screens can trigger refreshes when they're updated:
            // i.e., SettingsPerson updates the UserDetailsDto property and sends it out for all listeners
            MessagingCenter.Subscribe<ViewModelBase, UserDetailsDto>(this, nameof(UserDetailsDto), (view, user) =>
            {
                // Any ViewModelBase sender publishing under the message name "UserDetailsDto"
                // triggers a full rebuild.
                ProcessUser(user);
            });
        }
        #endregion
        #region Public properties

        public ICommand MenuItemTappedCommand => new Command(OnMenuItemTapped);

        public ObservableCollection<MenuItem> SettingsMenuItems
        {
            get { return _menuItems; }
            set { SetProperty(ref _menuItems, value); }
        }
        #endregion Public properties

        #region Command Methods

        /// <summary>
        /// Receives the tapped event arguments as an object. A Logout item starts logout; any other
        /// item navigates to its ViewModelToLoad. Neither call is awaited, so the handler returns
        /// before the logout or navigation finishes.
        /// </summary>
        private void OnMenuItemTapped(object menuItemTappedEventArgs)
        {
            var args = menuItemTappedEventArgs as ItemTappedEventArgs;
            var menuItem = args?.Item as MenuItem;

            if (menuItem != null && menuItem.MenuItemType == MenuItemType.Logout)
            {
                // Logout
                _ = AuthenticationService.LogoutAsync();
            }
            else
            {
                // The switch has only a default branch, so every item type other than Logout
                // reaches the same navigation call.
                switch (menuItem?.MenuItemType)
                {
                    default:
                        var pageType = menuItem?.ViewModelToLoad;
                        _ = _navigationService.NavigateToAsync(pageType);
                        break;
                }
            }
        }

        private void LoadMenuItems()
        {
            // The rebuild is marshalled onto the main thread because it can be started from the
            // messaging callback as well as from InitializeAsync.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Clearing first makes a rebuild replace the list instead of appending a second
                // copy of the entries.
                if (SettingsMenuItems.Count > 0)
                {
                    SettingsMenuItems.Clear();
                }

                SettingsMenuItems.Add(new MenuItem()
                {
                    MenuText = AppResources.MenuSettingsGeneral,
                    ViewModelToLoad = typeof(SettingsGeneralViewModel),
                    MenuItemType = MenuItemType.SettingsGeneral,
                });

                SettingsMenuItems.Add(new MenuItem()
                {
                    MenuText = AppResources.MenuSettingsActivity,
                    ViewModelToLoad = typeof(SettingsActivityViewModel),
                    MenuItemType = MenuItemType.SettingsActivity,
                });

                // Resulting lists have two entries for a non-pro user and three for a pro user. A
                // pro user with wellness check gets five, in this order: General, Activity, IVR,
                // Wellness Check and Wellness Check Pause. A user who has wellness check but is
                // not pro still gets only two.
                if (App.UserIsPro)
                {
                    // Only show IVR for Pro accounts:
                    SettingsMenuItems.Add(new MenuItem()
                    {
                        MenuText = AppResources.MenuSettingsIvr,
                        ViewModelToLoad = typeof(SettingsIvrViewModel),
                        MenuItemType = MenuItemType.SettingsIvrSettings,
                    });

                    if (App.UserHasWellnessCheck)
                    {
                        // Only show WellnessCheck for Pro accounts
                        SettingsMenuItems.Add(new MenuItem()
                        {
                            MenuText = AppResources.MenuSettingsWellnessCheck,
                            ViewModelToLoad = typeof(SettingsWellnessCheckViewModel),
                            MenuItemType = MenuItemType.SettingsWellnessCheck,
                        });

                        // Only show WellnessCheckPause for Pro accounts
                        SettingsMenuItems.Add(new MenuItem()
                        {
                            MenuText = AppResources.MenuSettingsWellnessCheckPause,
                            ViewModelToLoad = typeof(SettingsWellnessCheckPauseViewModel),
                            MenuItemType = MenuItemType.SettingsWellnessCheckPause,
                        });
                    }
                }
            });
        }

        #endregion Command Methods

        #region Private methods

        /// <summary>
        /// The user argument is not read; LoadMenuItems uses App.UserIsPro and
        /// App.UserHasWellnessCheck instead.
        /// </summary>
        private void ProcessUser(UserDetailsDto user)
        {
            // When a dynamic menu is presented (different menus depending on the user):
            //   this is called after the call to GetUserDetailsAsync()...
            LoadMenuItems();
        }
        #endregion Private methods

        #region Lifecycle Events

        /// <summary>
        /// The WasDisposed check makes a repeated dispose return early. The base disposal is
        /// awaited before the message subscription is removed.
        /// </summary>
        public override async Task DisposeAsync()
        {
            if (WasDisposed)
            {
                return;
            }

            await base.DisposeAsync();

            // After this, published UserDetailsDto messages no longer rebuild this instance's
            // menu.
            MessagingCenter.Unsubscribe<ViewModelBase, UserDetailsDto>(this, nameof(UserDetailsDto));
        }

        public override async Task InitializeAsync(object data)
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;

            // Completes immediately; it only gives the async method something to await before the
            // synchronous rebuild.
            await Task.FromResult(0);
            LoadMenuItems();
        }
        #endregion Lifecycle Events
    }
}
