/*
 * Shows a reload button after the view has been visible for five seconds; pressing it asks the
 * bound view model to fetch the user's details again. Each visibility change cancels the countdown
 * held in one field, and showing the view starts a fresh one. The click handler keeps the view
 * model busy while loading, shows an error dialog when no details return, and opens user creation
 * on a 404.
 */
using GarleRex.Helpers;
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.ViewModels;
using GarleRex.ViewModels.Base;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
   


    public partial class ReloadUserData : ContentView
    {
        /// <summary>
        /// Countdown started by the latest showing; it is cancelled on every visibility change.
        /// </summary>
        CancellableTimer _countdownTimer;
        public ReloadUserData()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "IsVisible")
            {
                // Reset timer
                if (IsVisible)
                {
                    // Cancel any earlier countdown so a stale timer can't reveal the button after
                    // a quick hide and show.
                    _countdownTimer?.Cancel();
                    _countdownTimer = new CancellableTimer(TimeSpan.FromSeconds(5), () =>
                    {
                        // Marshalled to the main thread because the timer callback is not assumed
                        // to run on it.
                        Device.BeginInvokeOnMainThread(() => BtnReload.IsVisible = true);
                    });
                } else
                {
                    // Hiding the view hides the button too, so the next showing waits the full
                    // five seconds again.
                    BtnReload.IsVisible = false;
                    _countdownTimer?.Cancel();
                }
            }
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            // Without a ViewModelBase binding context the click does nothing.
            if (BindingContext is ViewModelBase vm)
            {
                try
                {
                    vm.IsBusy = true;

                    // GetUserDetailsAsync reports its own failures and then gives no details.
                    if (await vm.GetUserDetailsAsync() == null)
                    {
                        await vm.DialogService.ShowDialogAsync(AppResources.ErrorGettingUser);
                    }
                }
                catch (ApiException<Valbevex.Domain.Errors.JsonError> apiex)
                {
                    // A 404 means the user does not exist yet; GetUserDetailsAsync reports the
                    // other API errors.
                    if(apiex.StatusCode == 404)
                    {
                        await vm.NavigationService.NavigateToCreateUserAsync(vm, true);
                    }
                }
                catch (Exception ex)
                {
                    vm.TrackApiError(ex, nameof(vm.GetUserDetailsAsync), nameof(Button_Clicked), "Error reloading the user details. ");
                }
                finally
                {
                    // Reset in finally so the busy flag clears after success, a handled error or
                    // navigation.
                    vm.IsBusy = false;
                }
            }
        }
    }
}
