/*
 * A flyout page whose asynchronous disposal hands its flyout page and then its detail page to
 * NavigationService, running once per instance.
 */
using GarleRex.Models;
using GarleRex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MasterDetailView : FlyoutPage, IDisposableAsync
	{
		public MasterDetailView()
		{
            InitializeComponent();
        }

        public bool WasDisposed { get; set; }

        public async System.Threading.Tasks.Task DisposeAsync()
        {
            // Repeated calls return early; the flag is set only after both awaits complete.
            if (WasDisposed)
                return;

            await NavigationService.DisposePageAsync(Flyout);
            await NavigationService.DisposePageAsync(Detail);

            WasDisposed = true;
        }
    }
}
