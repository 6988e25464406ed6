/*
 * Code-behind that loads a resource dictionary's entries from its paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Themes
{
    public partial class LightTheme : ResourceDictionary
    {
        public LightTheme()
        {
            InitializeComponent();
        }
    }
}
