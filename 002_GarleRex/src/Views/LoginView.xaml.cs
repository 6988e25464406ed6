/*
 * Code-behind for the login page; its XAML is compiled at build time and loaded when the page is
 * constructed.
 */
using GarleRex.Services;
using GarleRex.ViewModels;
using GarleRex.Views.Base;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ExtendedContentPage
    {
        public LoginView()
        {
            // Builds the controls declared in the XAML; named elements are null until this call
            // runs.
            InitializeComponent();
        }
    }
}
