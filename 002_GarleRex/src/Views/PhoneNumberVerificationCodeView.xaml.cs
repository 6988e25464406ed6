/*
 * Code-behind for a XAML-compiled page whose constructor forwards an optional argument to its base
 * page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GarleRex.ViewModels;
using GarleRex.Views.Base;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneNumberVerificationCodeView : ExtendedContentPage
    {
        public PhoneNumberVerificationCodeView (object param = null) : base(param)
		{
			// Builds the controls declared in XAML; named elements stay null until this runs.
			InitializeComponent ();
        }
    }

}
