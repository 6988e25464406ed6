/*
 * Compiled-XAML page that forwards an optional constructor argument to its ExtendedContentPage
 * base.
 */
using GarleRex.Views.Base;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityView : ExtendedContentPage {
        /// <summary>
        /// The base constructor receives param before InitializeComponent builds the XAML-defined
        /// controls.
        /// </summary>
        public ActivityView(object param = null) : base(param) { InitializeComponent(); }
    }
}
