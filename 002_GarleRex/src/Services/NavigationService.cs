/*
 * Maps each view model type to a view page by naming convention, builds the page through
 * reflection and places it in one of three ways: pushed as a modal, set as the application's main
 * page (the master-detail shell, login and internet-required screens), or pushed onto the selected
 * tab's navigation stack. Startup chooses the first screen from connectivity and whether a stored
 * user id exists. Back navigation and back-stack clearing pop from whichever stack is topmost and
 * pass each removed page to DisposePageAsync. Nearly all state is read from
 * Application.Current.MainPage on every call, so these methods assume they run on the UI thread.
 */
using System;
using System.Threading.Tasks;
using System.Globalization;
using System.Reflection;
using System.Linq;
using Xamarin.Forms;
using Valbevex.Domain;
using GarleRex.ViewModels.Base;
using GarleRex.ViewModels;
using GarleRex.Helpers;
using GarleRex.Views;
using GarleRex.Models;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;
using GarleRex.Views.Base;
using GarleRex.Enumerations;
using Xamarin.Essentials;

namespace GarleRex.Services
{
    public class NavigationService : INavigationService
    {
        readonly IAuthenticationService _authenticationService;
        readonly ISettingsService _settingsService;
        readonly IBluetoothService _bluetoothService;
        /// <summary>
        /// Assigned only when a MasterDetailView page replaces the main page in
        /// InternalNavigateToAsync.
        /// </summary>
        MasterDetailView _masterDetailView;
        /// <summary>
        /// A property rather than a cached field, so each access sees the current Application
        /// instance.
        /// </summary>
        Application CurrentApplication => Application.Current;

        public NavigationService(IAuthenticationService authenticationService, ISettingsService settingsService, IBluetoothService bluetoothService)
        {
            _authenticationService = authenticationService;
            _settingsService = settingsService;
            _bluetoothService = bluetoothService;
        }

        /// <summary>
        /// Connectivity is checked first, so without internet the internet-required screen is shown
        /// even when a user id is stored; with internet, a non-empty stored user id leads to the
        /// shell and an empty Guid leads to login.
        /// </summary>
        public async Task InitializeAsync()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {                
                if (!_settingsService.GetUserOid().Equals(Guid.Empty))
                {
                    await NavigateToAsync<MasterDetailViewModel>();

                    // Queued rather than awaited, so InitializeAsync can complete before the
                    // Bluetooth connection attempt has started or finished; it is queued only
                    // after the shell has become the main page.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await _bluetoothService.ConnectToAddedDevicesAsync();
                    });
                }
                else
                {
                    await NavigateToAsync<LoginViewModel>();
                }
            }
            else
            {
                await NavigateToAsync<InternetRequiredViewModel>();
                return;
            }
        }

        /// <summary>
        /// At most one modal page is popped, then every tab's navigation stack (or the main page's
        /// own stack) is popped down to its root page; root pages are kept and each popped page is
        /// disposed as it leaves.
        /// </summary>
        public async Task ClearBackStack()
        {
            // Both checks are taken before the modal pop, so they describe the main page
            // underneath any modal.
            bool mainPageIsMaster = CurrentApplication.MainPage is MasterDetailView masterPage && masterPage.TabbedView != null;
            MasterDetailView masterDetail = CurrentApplication.MainPage as MasterDetailView;
            bool currentPageIsModal = PageExtensions.IsApplicationCurrentPageModal();

            if (currentPageIsModal)
            {
                Page current = await CurrentApplication.MainPage.Navigation.PopModalAsync();
                await NavigationService.DisposePageAsync(current);
            }

            if (mainPageIsMaster)
            {
                TabbedPage tabbedPage = masterDetail.TabbedView;
                bool tabbedPageIsTabbedPage = tabbedPage is TabbedView;
                if (tabbedPageIsTabbedPage)
                {
                    int numberOfItemsInTab = tabbedPage.Children.Count();
                    for (int i = 0; i < numberOfItemsInTab; i++)
                    {
                        Page page = tabbedPage.Children[i];
                        NavigationPage navPage = page as NavigationPage;
                        bool pageIsNavigationPage = navPage != null;
                        bool isLastItemInNavigationStack = false;
                        // Pops until only one page remains in this tab's stack; a tab child that
                        // is not a NavigationPage ends the loop at once and is left untouched.
                        while (isLastItemInNavigationStack == false)
                        {
                            if (pageIsNavigationPage && navPage.Navigation.NavigationStack.Count() > 1)
                            {
                                var poppedPage = await navPage.Navigation.PopAsync();
                                await NavigationService.DisposePageAsync(poppedPage);
                            }
                            else
                            {
                                isLastItemInNavigationStack = true;
                            }
                        }
                    }
                }
                
            }
            else
            {
                bool isLastItemInNavigationStack = false;
                // Used when the main page is not a shell with a tabbed view, for example a login
                // NavigationPage; it stops when one page is left.
                while(isLastItemInNavigationStack == false)
                {
                    if (CurrentApplication.MainPage.Navigation.NavigationStack.Count() > 1)
                    {
                        var poppedPage = await CurrentApplication.MainPage.Navigation.PopAsync();
                        await NavigationService.DisposePageAsync(poppedPage);
                    }
                    else
                    {
                        isLastItemInNavigationStack = true;
                    }
                }
            }
        }

        /// <summary>
        /// Each iteration pops from the topmost container, checked in this order: a modal page, the
        /// selected tab's NavigationPage, a NavigationPage main page, then the main page's
        /// Navigation. With count 2 and one modal over a tab holding three pages, the modal goes
        /// first and then the tab's top page. A count of zero or less pops nothing.
        /// </summary>
        public async Task NavigateBackAsync(int count = 1)
        {
            Page deletedPage = null;
            while (count > 0)
            {
                if (PageExtensions.IsApplicationCurrentPageModal())
                {
                    deletedPage = await CurrentApplication.MainPage.Navigation.PopModalAsync();
                }
                else if (CurrentApplication.MainPage is MasterDetailView mdvPage 
                         && mdvPage != null 
                         && mdvPage.TabbedView != null
                         && mdvPage.TabbedView.CurrentPage != null
                         && mdvPage.TabbedView.CurrentPage is NavigationPage nPage)
                {
                    deletedPage = await nPage.PopAsync();
                }
                else if (CurrentApplication.MainPage is NavigationPage navigationPage
                         && navigationPage != null)
                {
                    deletedPage = await navigationPage.PopAsync();
                }
                else
                {
                    deletedPage = await CurrentApplication.MainPage.Navigation.PopAsync();
                }

                // Disposal follows each single pop, so pages are cleaned up one at a time in the
                // order they were removed.
                await DisposePageAsync(deletedPage);
                count--;
            }
        }

        /// <summary>
        /// All three public overloads pass through to InternalNavigateToAsync; the overloads
        /// without a parameter pass null.
        /// </summary>
        public Task NavigateToAsync<TViewModel>(bool modal = false)
            where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), null, modal);
        }

        public Task NavigateToAsync<TViewModel>(object parameter, bool modal = false)
            where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), parameter, modal);
        }

        public Task NavigateToAsync(Type viewModelType, bool modal = false)
        {
            return InternalNavigateToAsync(viewModelType, null, modal);
        }

        /// <summary>
        /// Page creation failures are logged and swallowed, so callers never see them and
        /// navigation just does not happen; successful pages are then placed by type.
        /// </summary>
        private async Task InternalNavigateToAsync(Type viewModelType, object parameter, bool modal = false)
        {
            // A page of the same type already on top of the selected tab (a repeated tap) is not
            // built again, so its view model starts nothing; the side menu closes as after a push.
            if (!modal && CurrentApplication.MainPage is MasterDetailView shownMdp
                && shownMdp.TabbedView?.CurrentPage is NavigationPage shownTab
                && shownTab.CurrentPage?.GetType() == GetPageTypeForViewModel(viewModelType))
            {
                shownMdp.IsPresented = false;
                return;
            }

            Page page = null;
            try
            {
                page = CreatePage(viewModelType, parameter);

                if (page is ExtendedContentPage ecp)
                {
                    // The same parameter is kept on the page, separately from any constructor
                    // argument, for later view model initialization.
                    ecp.ViewModelInitializeAsyncData = parameter;
                }
            }
            catch (Exception crashException)
            {
                // Reports to App Center Crashes with the view model type so a page that cannot be
                // built is recorded before the method returns quietly.
                Crashes.TrackError(crashException, new Dictionary<string, string>
                {
                    { "Category", "InternalNavigateToAsync[CreatePage]" },
                    { "Type", "Exception" },
                    { "PageType", viewModelType.ToString() },
                    { "Message", $"Error creating Page: {crashException?.Message}" }
                });

                return;
            }

            if (modal)
            {
                await CurrentApplication.MainPage.Navigation.PushModalAsync(page);
            }
            else
            {
                // The new page becomes the main page before the old one is disposed, so the
                // previous root's view model is released only after it is no longer shown.
                if (page is MasterDetailView)
                {
                    _masterDetailView = page as MasterDetailView;
                    Page current = CurrentApplication.MainPage;
                    CurrentApplication.MainPage = page;
                    await DisposePageAsync(current);
                }
                else if (page is LoginView || page is InternetRequiredView)
                {
                    Page current = CurrentApplication.MainPage;
                    CurrentApplication.MainPage = page;
                    await DisposePageAsync(current);
                }
                else
                {
                    // Every other page type is pushed inside the shell, onto the selected tab's
                    // navigation stack.
                    Page current = CurrentApplication.MainPage;

                    if (current is MasterDetailView currentMdp && currentMdp != null && currentMdp.TabbedView != null)
                    {
                        var selectedTab = currentMdp.TabbedView.CurrentPage;

                        // If the selected tab is not a NavigationPage nothing is pushed, yet the
                        // side menu below is still closed.
                        if (selectedTab is NavigationPage selectedTabAsNavigationPage && selectedTabAsNavigationPage != null)
                        {
                            await selectedTabAsNavigationPage.PushAsync(page);
                        }

                        currentMdp.IsPresented = false;
                    }
                    else
                    {
                        throw new Exception("Should handle this navigation case?....");
                    }
                }
            }
        }

        /// <summary>
        /// Relies on naming: every "Model" is removed from the full type name and the view is
        /// looked up in the view model's assembly. For example GarleRex.ViewModels.LoginViewModel
        /// becomes GarleRex.Views.LoginView. Returns null when no such type exists.
        /// </summary>
        private Type GetPageTypeForViewModel(Type viewModelType)
        {
            var viewName = viewModelType.FullName.Replace("Model", string.Empty);
            var viewModelAssemblyName = viewModelType.GetTypeInfo().Assembly.FullName;
            // An assembly-qualified name makes Type.GetType search the view model's assembly;
            // Type.GetType returns null for an unknown name instead of throwing.
            var viewAssemblyName = string.Format(CultureInfo.InvariantCulture, "{0}, {1}", viewName, viewModelAssemblyName);
            var viewType = Type.GetType(viewAssemblyName);
            return viewType;
        }

        /// <summary>
        /// A page type with a public constructor taking a single object receives the parameter
        /// there, even when it is null; otherwise its parameterless constructor is used.
        /// Constructor exceptions reach the catch in InternalNavigateToAsync.
        /// </summary>
        private Page CreatePage(Type viewModelType, object parameter)
        {
            Type pageType = GetPageTypeForViewModel(viewModelType);

            if (pageType == null)
            {
                throw new Exception($"Cannot locate page type for {viewModelType}");
            }

            if (AcceptsObjectParameter(pageType))
            {
                return Activator.CreateInstance(pageType, parameter) as Page;
            }
            else
            {
                return Activator.CreateInstance(pageType) as Page;
            }
        }

        /// <summary>
        /// Only public constructors are inspected, and the single parameter's type must be exactly
        /// object; a constructor taking a string, or an object plus another argument, does not
        /// count.
        /// </summary>
        private bool AcceptsObjectParameter(Type type)
        {
            var constructors = type.GetConstructors();
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (parameters != null && parameters.Length == 1 && parameters[0].ParameterType == typeof(object))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A null page does nothing. The binding context is disposed before the page itself, and
        /// either step is skipped when that object does not implement IDisposableAsync.
        /// </summary>
        public static async Task DisposePageAsync(Page page)
        {
            IDisposableAsync disposableBindingContext = page?.BindingContext as IDisposableAsync;
            if (disposableBindingContext != null)
            {
                await disposableBindingContext.DisposeAsync();
            }

            IDisposableAsync disposableViewContext = page as IDisposableAsync;
            if (disposableViewContext != null)
            {
                await disposableViewContext.DisposeAsync();
            }
        }

        /// <summary>
        /// Tabs are selected by fixed position (Home 0, MyCircle 1, Activities 2), so the tabbed
        /// view needs at least three children. An enum value not listed leaves the selection
        /// unchanged, though goToRoot still runs. Nothing happens unless the main page is a shell
        /// with a tabbed view.
        /// </summary>
        public async Task NavigateToTabAsync(TabItemType tab, bool goToRoot = false)
        {
            if (CurrentApplication.MainPage is MasterDetailView currentMdp && currentMdp != null)
            {                
                var tabbedView = currentMdp.TabbedView;
                if(tabbedView != null)
                {
                    switch (tab)
                    {
                        case TabItemType.Home:
                            tabbedView.CurrentPage = tabbedView.Children[0];
                            break;
                        case TabItemType.MyCircle:
                            tabbedView.CurrentPage = tabbedView.Children[1];
                            break;
                        case TabItemType.Activities:
                            tabbedView.CurrentPage = tabbedView.Children[2];
                            break;
                    }

                    if (goToRoot)
                    {
                        await PopTabToRootAsync(tab);
                    }
                }
                
            }
        }

        //doesn't dispose pages...
        public async Task PopTabToRootAsync(TabItemType tab)
        {
            if (CurrentApplication.MainPage is MasterDetailView currentMdp && currentMdp != null)
            {                
                TabbedView tabbedView = currentMdp.TabbedView;

                if (tabbedView != null)
                {
                    switch (tab)
                    {
                        case TabItemType.Home:
                            if (tabbedView.Children[0] is NavigationPage homePage && homePage != null)
                            {
                                await homePage?.PopToRootAsync();
                            }
                            break;
                        case TabItemType.MyCircle:
                            if (tabbedView.Children[1] is NavigationPage myCirclePage && myCirclePage != null)
                            {
                                await myCirclePage?.PopToRootAsync();
                            }
                            break;
                        case TabItemType.Activities:
                            if(tabbedView.Children[2] is NavigationPage activitiesPage && activitiesPage != null)
                            {
                                await activitiesPage?.PopToRootAsync();
                            }
                            break;
                    }
                }
                

            }
        }

        /// <summary>
        /// IsBusy is set before the method returns, while the modal push runs later on the main
        /// thread inside the callback handed to CancellableTimer. When endIsBusy is false the
        /// caller has to clear IsBusy itself.
        /// </summary>
        public async Task NavigateToCreateUserAsync(ViewModelBase vm, bool endIsBusy)
        {
            await Task.FromResult(0);
            vm.IsBusy = true;

            // The delay passed with the callback is 500 ms on iOS and 1 ms on other platforms.
            new CancellableTimer(TimeSpan.FromMilliseconds(Device.RuntimePlatform == Device.iOS ? 500 : 1), () =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigateToAsync<CreateEditUserViewModel>(null, true);
                    if (endIsBusy)
                    {
                        vm.IsBusy = false;
                    }
                });
            });
        }

        /// <summary>
        /// Follows the same pattern as NavigateToCreateUserAsync, but pushes the email verification
        /// page as a modal instead.
        /// </summary>
        public async Task NavigateToVerifyEmailAsync(ViewModelBase vm, bool endIsBusy)
        {
            await Task.FromResult(0);
            vm.IsBusy = true;

            new CancellableTimer(TimeSpan.FromMilliseconds(Device.RuntimePlatform == Device.iOS ? 500 : 1), () =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigateToAsync<VerifyEmailViewModel>(null, true);
                    if (endIsBusy)
                    {
                        vm.IsBusy = false;
                    }
                });
            });
        }
    }
}
