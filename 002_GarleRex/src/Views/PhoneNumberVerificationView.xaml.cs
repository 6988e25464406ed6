/*
 * Code-behind for a page whose layout lives in compiled XAML; it adds no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarleRex.Views.Base;
using GarleRex.Helpers;
using GarleRex.Resources;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneNumberVerificationView : ExtendedContentPage
    {
        public PhoneNumberVerificationView()
        {
            // Builds the controls declared in the paired XAML; without this call the page stays
            // empty.
            InitializeComponent();
        }
    }
}
