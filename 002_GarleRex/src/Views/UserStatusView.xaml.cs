/*
 * Code-behind for the home status page; builds its compiled XAML layout when constructed.
 */
using GarleRex.Views.Base;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserStatusView : ExtendedContentPage
    {
        public UserStatusView()
        {
            InitializeComponent();
        }
    }
}
