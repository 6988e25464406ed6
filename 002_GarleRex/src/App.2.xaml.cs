using Xamarin.Forms;

namespace GarleRex
{
    public partial class App : Application
    {
        /// <summary>
        /// Handler signature matches Application.RequestedThemeChanged.
        /// </summary>
        private void OnRequestedThemeChanged(object s, AppThemeChangedEventArgs a)
        {
            // RequestedTheme may be OSAppTheme.Unspecified; it is passed on unchanged.
            SetTheme(a.RequestedTheme);
        }
    }
}
