/*
 * Code-behind for a settings page whose XAML is compiled at build time.
 */
using GarleRex.Views.Base;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsIvrView : ExtendedContentPage
    {
        public SettingsIvrView()
        {
            // Builds the page from its XAML; named controls stay null until this runs.
            InitializeComponent();
        }
    }
}
