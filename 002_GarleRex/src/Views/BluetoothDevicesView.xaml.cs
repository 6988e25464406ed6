/*
 * Code-behind for a XAML page based on Base.ExtendedContentPage, with its markup compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BluetoothDevicesView : Base.ExtendedContentPage
    {
        public BluetoothDevicesView()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
