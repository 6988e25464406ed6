using GarleRex.Constants;
using GarleRex.Helpers;
using GarleRex.Services;
using GarleRex.ViewModels;
using GarleRex.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InternetRequiredView : ExtendedContentPage
    {
        public InternetRequiredView()
        {
            // Builds the XAML tree; retryLayout and its bindings don't exist until this runs.
            InitializeComponent();
        }
    }
}
