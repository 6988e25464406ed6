/*
 * Page code-behind that passes an optional parameter to its base page, then builds its compiled
 * XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BluetoothDeviceView : Base.ExtendedContentPage
    {
        public BluetoothDeviceView(object param = null) : base(param)
        {
            // Controls declared in the XAML exist only after this call.
            InitializeComponent();
        }
    }
}
