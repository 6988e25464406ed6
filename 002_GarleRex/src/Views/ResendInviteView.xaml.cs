/*
 * Code-behind for a compiled XAML page that hands an optional argument to its base page.
 */
using GarleRex.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResendInviteView : ExtendedContentPage
    {
        public ResendInviteView(object param=null) : base(param)
        {
            // Builds the controls declared in the XAML, so they can only be used after this call.
            InitializeComponent();
            
        }
    }
}
