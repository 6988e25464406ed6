/*
 * Code-behind for the wellness check settings page; builds its compiled XAML layout when
 * constructed.
 */
using GarleRex.Views.Base;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsWellnessCheckView : ExtendedContentPage
    {
        public SettingsWellnessCheckView()
        {
            InitializeComponent();
        }
    }
}
