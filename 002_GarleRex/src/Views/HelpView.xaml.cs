/*
 * Code-behind for a compiled XAML page based on ExtendedContentPage that only loads its XAML
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GarleRex.Views.Base;

using GarleRex.ViewModels;
using GarleRex.Services;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpView : ExtendedContentPage
    {
        public HelpView()
        {
            InitializeComponent();
        }
    }
}
