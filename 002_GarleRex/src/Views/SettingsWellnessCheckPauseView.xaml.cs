/*
 * Code-behind for a XAML page built on Base.ExtendedContentPage, whose constructor only loads the
 * compiled layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsWellnessCheckPauseView : Base.ExtendedContentPage
    {
        public SettingsWellnessCheckPauseView ()
        {
            // Builds the controls declared in the XAML, so named elements stay null until it runs.
            InitializeComponent();
        }
    }
}
