using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CircleInviteView
    {


        /// <summary>
        /// Base type and all controls, bindings and commands come from CircleInviteView.xaml.
        /// </summary>
        public CircleInviteView()
        {
            // Loads the XAML tree; must run before any named element is touched.
            InitializeComponent();
        }


    }
}
