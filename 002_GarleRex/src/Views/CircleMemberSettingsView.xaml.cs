/*
 * Code-behind for a compiled XAML page that forwards an optional parameter to its base page.
 */
using GarleRex.Views.Base;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CircleMemberSettingsView : ExtendedContentPage
    {
        public CircleMemberSettingsView(object param = null) : base(param)
        {
            // Builds the controls declared in the matching XAML markup, so they exist only after
            // this call.
            InitializeComponent();
        }
    }
}
