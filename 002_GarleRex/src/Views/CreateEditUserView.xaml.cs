/*
 * Code-behind for a compiled XAML page based on ExtendedContentPage; it adds no behavior beyond
 * loading its XAML-defined layout.
 */
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GarleRex.Views.Base;

using GarleRex.ViewModels;
using GarleRex.Models;
using GarleRex.Services;
using Tsunami.Essentials;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateEditUserView : ExtendedContentPage
    {
        public CreateEditUserView()
        {
            InitializeComponent();
        }
    }
}
