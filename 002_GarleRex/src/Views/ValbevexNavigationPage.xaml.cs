/*
 * Navigation page that hands each popped page to NavigationService for disposal, and when disposed
 * itself, disposes every page still on its stack. Both constructors load the XAML and then
 * subscribe to Popped.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GarleRex.Models;

using GarleRex.Services;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValbevexNavigationPage : NavigationPage, IDisposableAsync
    {
        public ValbevexNavigationPage()
        {
            InitializeComponent();
            RegisterEvents();
        }

        public ValbevexNavigationPage(Page root) : base(root)
        {
            InitializeComponent();
            RegisterEvents();
        }

        protected void RegisterEvents() {
            Popped += ValbevexNavigationPage_Popped;
        }

        private async void ValbevexNavigationPage_Popped(object sender, NavigationEventArgs e)
        {
            await NavigationService.DisposePageAsync(e?.Page);
        }

        public bool WasDisposed { get; set; }

        public async Task DisposeAsync() {
            // Once a run has completed, later calls return at once.
            if (WasDisposed)
                return;

            Popped -= ValbevexNavigationPage_Popped;

            // Goes from the top of the stack down to the root: with three pages it disposes
            // indices 2, 1, then 0.
            for (int i = Navigation.NavigationStack.Count() - 1; i >= 0; i--)
            {
                await NavigationService.DisposePageAsync(Navigation.NavigationStack[i]);
            }

            WasDisposed = true;
        }
    }
}
