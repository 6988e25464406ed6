/*
 * Code-behind for a compiled XAML page that hands an optional parameter to its base page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CircleMemberHistoryView : Base.ExtendedContentPage
    {
        public CircleMemberHistoryView(object param = null) : base(param)
        {
            // Builds the controls declared in the XAML markup.
            InitializeComponent();
        }
    }
}
