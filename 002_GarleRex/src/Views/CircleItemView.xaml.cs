/*
 * Code-behind for a page whose XAML is compiled at build time; it only forwards an optional
 * parameter to its base page and loads the markup.
 */
using GarleRex.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarleRex.Views.Base;
using GarleRex.ViewModels;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CircleItemView : ExtendedContentPage
    {
        public CircleItemView(object param = null) : base(param)
        {
            // Runs after the base constructor has received the parameter, then builds the controls
            // declared in the XAML.
            InitializeComponent();
        }
    }
}
