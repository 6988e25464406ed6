/*
 * Code-behind for a page whose constructor only loads its compiled XAML markup.
 */
using GarleRex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyEmailView : Views.Base.ExtendedContentPage
	{
		public VerifyEmailView ()
		{
			// Builds the XAML-declared elements; named elements stay null until this runs.
			InitializeComponent ();
		}
	}
}
