/*
 * Declares navigation to a view model chosen by generic argument or runtime Type, optionally with
 * a parameter or modally, plus tab switching, back-stack clearing and going back by a count.
 */
using GarleRex.Enumerations;
using GarleRex.ViewModels.Base;
using System.Threading.Tasks;

namespace GarleRex.Services
{
    public interface INavigationService
    {
        Task InitializeAsync();

        /// <summary>
        /// The constraint limits targets to ViewModelBase subclasses, and modal defaults to false.
        /// </summary>
        Task NavigateToAsync<TViewModel>(bool modal = false) where TViewModel : ViewModelBase;

        Task NavigateToAsync<TViewModel>(object parameter, bool modal = false) where TViewModel : ViewModelBase;

        Task NavigateToAsync(System.Type viewModelType, bool modal = false);

        Task NavigateToTabAsync(TabItemType tab, bool goToRoot = false);

        Task ClearBackStack();

        Task NavigateBackAsync(int count = 1);

        Task PopTabToRootAsync(TabItemType tab);

        Task NavigateToCreateUserAsync(ViewModelBase vm, bool endIsBusy);

        Task NavigateToVerifyEmailAsync(ViewModelBase vm, bool endIsBusy);
    }
}
