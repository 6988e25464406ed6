/*
 * Page whose constructor builds its visual tree from XAML compiled at build time.
 */
using GarleRex.Models;
using GarleRex.ViewModels;
using GarleRex.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactSelectView : ExtendedContentPage
    {
        public ContactSelectView()
        {
            // Named XAML elements stay null until this call creates them.
            InitializeComponent();
        }
    }
}
