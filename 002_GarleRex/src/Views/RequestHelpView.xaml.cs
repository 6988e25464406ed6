/*
 * Code-behind for a XAML-compiled page: the constructor passes its optional argument to the base
 * page, then builds the declared layout.
 */
using GarleRex.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestHelpView : ExtendedContentPage
    {
        public RequestHelpView(object param = null) : base(param)
        {
            InitializeComponent();
        }
    }
}
