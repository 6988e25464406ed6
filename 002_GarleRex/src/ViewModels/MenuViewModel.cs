/*
 * Builds the flyout menu and acts on taps. The list is rebuilt on the main thread both when the
 * page initializes and whenever a UserDetailsDto message arrives, which also sets the shown user
 * name. A tap logs out, jumps to the home tab and closes the flyout, or navigates to the view
 * model type stored on the item. The message subscription lives until DisposeAsync removes it.
 */
using Valbevex.Domain.Constants;
using Valbevex.Domain.Models;
using GarleRex.Enumerations;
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
    /// <summary>
    /// The flyout menu: the user's name and one entry per screen, built like the settings menu.
    /// </summary>
    public class MenuViewModel : ViewModelBase
    {
        #region Private members
        private string _userName;
        #endregion Private members

        #region Constructor

        public MenuViewModel(IAuthenticationService authenticationService, INavigationService navigationService, IDialogService dialogService, IValbevexApiClientService valbevexApiClientService)
            : base(navigationService, dialogService, valbevexApiClientService, authenticationService)
        {
            // Created once and afterwards only cleared and refilled, so bindings keep the same
            // collection.
            MenuItems = new ObservableCollection<MenuItem>();

            // Any ViewModelBase that sends a UserDetailsDto under this name refreshes both the
            // name and the menu.
            MessagingCenter.Subscribe<ViewModelBase, UserDetailsDto>(this, nameof(UserDetailsDto), (view, user) =>
            {
                // Trim drops the stray space when a part is missing: first name "Ann" with no last
                // name gives "Ann", and a null user gives an empty name.
                UserName = $"{user?.FirstName} {user?.LastName}".Trim();
                LoadMenuItems();
            });
        }
        #endregion

        #region Public properties

        public ICommand MenuItemTappedCommand => new Command(OnMenuItemTapped);

        public ObservableCollection<MenuItem> MenuItems { get; }

        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }
        #endregion Public properties

        #region Command Methods

        private async void OnMenuItemTapped(object menuItemTappedEventArgs)
        {
            // Anything other than ItemTappedEventArgs carrying a MenuItem yields null, and the
            // switch then does nothing.
            var menuItem = (menuItemTappedEventArgs as ItemTappedEventArgs)?.Item as MenuItem;

            switch (menuItem?.MenuItemType)
            {
                case null:
                    break;
                case MenuItemType.Logout:
                    await AuthenticationService.LogoutAsync();
                    break;
                case MenuItemType.Status:
                    // Status has no view model type; it switches to the home tab and then closes
                    // the flyout if the main page is a FlyoutPage.
                    await _navigationService.NavigateToTabAsync(TabItemType.Home, true);
                    if (Application.Current.MainPage is FlyoutPage flyoutPage)
                    {
                        flyoutPage.IsPresented = false;
                    }
                    break;
                default:
                    // Profile, History, Settings, Bluetooth, About, Contact and Help all land
                    // here, so each of those items needs ViewModelToLoad set.
                    await _navigationService.NavigateToAsync(menuItem.ViewModelToLoad);
                    break;
            }
        }

        private void LoadMenuItems()
        {
            // The bound collection is changed on the main thread, whichever thread sent the
            // message.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Clearing first keeps repeated calls from doubling the entries.
                MenuItems.Clear();
                MenuItems.Add(new MenuItem { MenuText = AppResources.MenuStatus, MenuItemType = MenuItemType.Status });
                MenuItems.Add(new MenuItem { MenuText = AppResources.MenuProfile, ViewModelToLoad = typeof(CreateEditUserViewModel), MenuItemType = MenuItemType.Profile });
                MenuItems.Add(new MenuItem { MenuText = AppResources.MenuHistory, ViewModelToLoad = typeof(MyHistoryViewModel), MenuItemType = MenuItemType.History });
                MenuItems.Add(new MenuItem { MenuText = AppResources.MenuSettings, ViewModelToLoad = typeof(SettingsMenuViewModel), MenuItemType = MenuItemType.Settings });

                // Bluetooth buttons are offered only while the feature is switched on.
                if (FeatureFlags.BluetoothFeatures)
                {
                    MenuItems.Add(new MenuItem { MenuText = AppResources.MenuBluetooth, ViewModelToLoad = typeof(BluetoothDevicesViewModel), MenuItemType = MenuItemType.Bluetooth });
                }

                MenuItems.Add(new MenuItem { MenuText = AppResources.MenuAbout, ViewModelToLoad = typeof(AboutViewModel), MenuItemType = MenuItemType.About });
                MenuItems.Add(new MenuItem { MenuText = AppResources.MenuContact, ViewModelToLoad = typeof(ContactViewModel), MenuItemType = MenuItemType.Contact });
                MenuItems.Add(new MenuItem { MenuText = AppResources.MenuHelp, ViewModelToLoad = typeof(HelpViewModel), MenuItemType = MenuItemType.Help });
                MenuItems.Add(new MenuItem { MenuText = AppResources.MenuLogout, MenuItemType = MenuItemType.Logout });
            });
        }

        #endregion Command Methods

        #region Lifecycle Events

        public override async Task DisposeAsync()
        {
            // The guard makes a second dispose a no-op, so the unsubscribe runs only once.
            if (WasDisposed)
            {
                return;
            }

            await base.DisposeAsync();

            MessagingCenter.Unsubscribe<ViewModelBase, UserDetailsDto>(this, nameof(UserDetailsDto));
        }

        public override async Task InitializeAsync(object data)
        {
            // Nothing real is awaited; the menu is built at once, so it shows before any user
            // details arrive.
            await Task.FromResult(0);
            LoadMenuItems();
        }
        #endregion Lifecycle Events
    }
}
