using System;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using GarleRex.Boostrap;
using GarleRex.ViewModels.Base;
using GarleRex.Views.Base;
using Xamarin.Forms;

namespace GarleRex.Helpers
{
    /// <summary>
    /// Attached property that creates and binds a view's view model by naming convention when set
    /// in XAML.
    /// </summary>
    public class ViewModelLocator
    {
        public static readonly BindableProperty AutoWireViewModelProperty =
            BindableProperty.CreateAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), default(bool), propertyChanged: OnAutoWireViewModelChanged);

        public static bool GetAutoWireViewModel(BindableObject bindable)
        {
            return (bool)bindable.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(BindableObject bindable, bool value)
        {
            bindable.SetValue(AutoWireViewModelProperty, value);
        }

        private static void OnAutoWireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is Element view))
            {
                return;
            }

            var viewType = view.GetType();
            if (viewType.FullName == null)
            {
                return;
            }

            // At this point we are assuming the ViewModels are defined in same assembly,
            // in a namespace equal to your Views, while having the name of your Views,
            // appended with ViewModel

            var viewName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var viewAssemblyName = viewType.GetTypeInfo().Assembly.FullName;
            // e.g. App.Views.LoginView in assembly A resolves App.ViewModels.LoginViewModel in A;
            // "Model" is appended to the view's own name.
            var viewModelName = string.Format(CultureInfo.InvariantCulture, "{0}Model, {1}", viewName, viewAssemblyName);

            var viewModelType = Type.GetType(viewModelName);
            // A view with no matching view model type keeps its current binding context.
            if (viewModelType == null)
            {
                return;
            }

            // The container builds the view model, so its dependencies come from the container
            // registrations.
            var viewModel = AppContainer.Resolve(viewModelType);
            view.BindingContext = viewModel;

            if (viewModel is ViewModelBase viewModelBase)
            {
                // ExtendedContentPage passes ViewModelInitializeAsyncData to InitializeAsync;
                // every other view passes null.
                object param = null;
                if (view is ExtendedContentPage extPage)
                {
                    param = extPage.ViewModelInitializeAsyncData;
                }

                // Initialisation runs on a background thread and is not awaited, so the view is
                // already bound before it finishes; a failure is reported.
                Task.Run(async () =>
                {
                    try
                    {
                        await viewModelBase.InitializeAsync(param);
                    }
                    catch (Exception ex)
                    {
                        viewModelBase.TrackApiError(ex, nameof(ViewModelBase.InitializeAsync), nameof(ViewModelBase.InitializeAsync), "Error initializing the view model. ");
                    }
                });
            }
        }
    }
}
