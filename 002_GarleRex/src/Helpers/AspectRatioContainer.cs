/*
 * A content view whose requested height follows its width, using a bindable height-to-width ratio.
 */
using Xamarin.Forms;

namespace GarleRex.Helpers
{
    //very simple container that just tries to maintain aspect ratio of the view
    public class AspectRatioContainer : ContentView
    {
        public static BindableProperty AspectRatioProperty = BindableProperty.Create("AspectRatio", typeof(double), typeof(AspectRatioContainer), 1.0, BindingMode.OneWay);
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Takes the full offered width and ignores the height constraint; width 300 with ratio
            // 0.5 asks for 300 by 150, and the default 1.0 gives a square.
            return new SizeRequest(new Size(widthConstraint, widthConstraint * AspectRatio));
        }

        public double AspectRatio
        {
            get { return (double)GetValue(AspectRatioProperty); }
            set { SetValue(AspectRatioProperty, value); }
        }
    }
}
