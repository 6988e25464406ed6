/*
 * Shows a section, sized to 150 units tall, when a newer app version exists; its button opens the
 * app's store page.
 */
using Plugin.LatestVersion;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewAppCheck : ContentView
    {
        public NewAppCheck()
        {
            InitializeComponent();

            // Runs the version check off the UI thread so the constructor does not wait for it.
            Task.Run(async () =>
            {
                // Any failure of the check is swallowed, leaving the section unchanged.
                try
                {
                    if (!await CrossLatestVersion.Current.IsUsingLatestVersion())
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            DisplaySection.IsVisible = true;
                            DisplaySection.HeightRequest = 150;
                        });
                }
                catch (Exception)
                {

                }
            });
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            await CrossLatestVersion.Current.OpenAppInStore();
        }
    }
}
