using Xamarin.Forms;

namespace GarleRex.Controls
{
    public class HorizontalScrollView : ScrollView
    {
        public static readonly BindableProperty ShowsHorizontalScrollIndicatorProperty =
            BindableProperty.Create(nameof(ShowsHorizontalScrollIndicator), typeof(bool), typeof(HorizontalScrollView), true);

        public bool ShowsHorizontalScrollIndicator
        {
            get => (bool)GetValue(ShowsHorizontalScrollIndicatorProperty);
            set => SetValue(ShowsHorizontalScrollIndicatorProperty, value);
        }
    }
}
