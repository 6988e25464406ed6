/*
 * Backs a build-time-compiled XAML page and adds nothing beyond loading its markup.
 */
using GarleRex.Helpers;
using GarleRex.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MyCircleView : ExtendedContentPage
{
    public MyCircleView()
    {
        // Builds the controls declared in the markup; without this call the page shows nothing.
        InitializeComponent();
    }
}
