using Xamarin.Forms;

namespace GarleRex.Controls
{
    /// <summary>
    /// The app's busy indicator; the iOS renderer styles it.
    /// </summary>
    public class ValbevexActivityIndicator : ActivityIndicator
    {
    }
}
