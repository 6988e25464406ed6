/*
 * Code-behind for a page whose XAML is compiled at build time; the constructor loads it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactView : Base.ExtendedContentPage
	{
		public ContactView ()
		{
			InitializeComponent ();
		}
	}
}
