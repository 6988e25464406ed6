using System.Threading.Tasks;
using GarleRex.Models;
using GarleRex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    /// <summary>
    /// The main tabs in TabItemType order: Home, My circle, Activities, each in its own
    /// navigation stack.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedView : TabbedPage, IDisposableAsync
    {
        public TabbedView()
        {
            InitializeComponent();
        }

        public bool WasDisposed { get; set; }

        public async Task DisposeAsync()
        {
            if (WasDisposed)
                return;

            WasDisposed = true;

            foreach (var child in Children)
            {
                await NavigationService.DisposePageAsync(child);
            }
        }
    }
}
