/*
 * An iOS renderer that copies the shared HorizontalScrollView's ShowsHorizontalScrollIndicator
 * value onto the native scroll view. It applies the value once when an element is attached and
 * again each time that bindable property changes.
 */
using System.ComponentModel;
using GarleRex.Controls;
using GarleRex.iOS.Controls;
using UIKit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.iOS;

[assembly: ExportRenderer(typeof(HorizontalScrollView), typeof(HorizontalScrollViewRenderer))]
namespace GarleRex.iOS.Controls
{
    public class HorizontalScrollViewRenderer : ScrollViewRenderer
    {
        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);

            // The type check skips the update when no HorizontalScrollView is attached, for
            // example while the renderer is being detached.
            if (this.Element is HorizontalScrollView horizontalScrollview)
            {
                UpdateScrollBarVisibility();
            }
        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Other property changes are handled only by the base renderer.
            if (e.PropertyName == HorizontalScrollView.ShowsHorizontalScrollIndicatorProperty.PropertyName)
                UpdateScrollBarVisibility();
        }

        void UpdateScrollBarVisibility()
        {
            // When the element is any other type, the native setting is left as it is.
            if (this.Element is HorizontalScrollView horizontalScrollview)
                this.ShowsHorizontalScrollIndicator = horizontalScrollview.ShowsHorizontalScrollIndicator;
        }
    }
}
