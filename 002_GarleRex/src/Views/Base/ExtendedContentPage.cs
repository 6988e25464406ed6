using System.Threading.Tasks;
using Xamarin.Forms;
using GarleRex.Helpers;
using GarleRex.Models;
using GarleRex.Services;

namespace GarleRex.Views.Base
{
    /// <summary>
    /// Base of the app's pages: keeps the navigation parameter for its view model, then turns on
    /// view model auto-wiring, so InitializeAsync receives the parameter.
    /// </summary>
    public class ExtendedContentPage : ContentPage, IDisposableAsync
    {
        #region Constructors

        public ExtendedContentPage() : this(null)
        {
        }

        public ExtendedContentPage(object param)
        {
            ViewModelInitializeAsyncData = param;
            ViewModelLocator.SetAutoWireViewModel(this, true);
        }

        #endregion

        #region Properties

        public object ViewModelInitializeAsyncData { get; set; }

        public bool WasDisposed { get; set; }

        #endregion

        #region Destructors/Finalizers/Dispose

        public virtual async Task DisposeAsync()
        {
            if (WasDisposed)
                return;

            WasDisposed = true;

            if (BindingContext is IDisposableAsync viewModel)
            {
                await viewModel.DisposeAsync();
            }
        }

        #endregion
    }
}
