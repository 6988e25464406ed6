/*
 * Code-behind for a XAML page whose markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutView : Base.ExtendedContentPage
    {
        public AboutView()
        {
            // Builds the elements declared in XAML before anything uses them.
            InitializeComponent();
        }
    }
}
