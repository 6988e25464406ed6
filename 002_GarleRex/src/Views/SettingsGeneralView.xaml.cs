/*
 * Code-behind for a settings page whose XAML is compiled at build time and loaded by the
 * constructor.
 */
using GarleRex.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsGeneralView : ExtendedContentPage
    {
        public SettingsGeneralView()
        {
            // Named elements from the XAML are usable only after this call.
            InitializeComponent();
        }
    }
}
