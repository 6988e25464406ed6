/*
 * Xamarin.Forms page code-behind that passes an optional parameter to its base page, then loads
 * its compiled XAML.
 */
using GarleRex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectMediaSourceView : Base.ExtendedContentPage
    {
        public SelectMediaSourceView(object param = null) : base(param)
        {
			// Builds the XAML-declared controls; named elements stay null until this call.
			InitializeComponent ();
        }
    }
}
