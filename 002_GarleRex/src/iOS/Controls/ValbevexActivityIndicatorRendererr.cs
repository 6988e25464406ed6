/*
 * An iOS renderer that replaces the shared activity indicator with a native
 * UIActivityIndicatorView tinted with the element's Color. The spinner is placed inside a clear
 * container view, the container becomes the native control, and animation starts right after that.
 */
using System;
using UIKit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.iOS;
using GarleRex.Controls;
using GarleRex.iOS.Controls;

[assembly: ExportRenderer(typeof(ValbevexActivityIndicator), typeof(ValbevexActivityIndicatorRendererr))]
namespace GarleRex.iOS.Controls
{
    public class ValbevexActivityIndicatorRendererr : ViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);

            // A detached renderer gets no new element, so there is no color to read.
            if (e.NewElement == null)
                return;

            // The cast throws if the element is of any other type; the export attribute registers
            // this renderer for ValbevexActivityIndicator.
            ValbevexActivityIndicator indicator = (ValbevexActivityIndicator)base.Element;

            Console.WriteLine(indicator.Color.ToHex());
            var indicatorView = new UIActivityIndicatorView
            {
                Color = indicator.Color.ToUIColor()
            };
            var nativeIndicatorView = new UIView
            {
                BackgroundColor = UIColor.Clear
            };
            // The container, not the spinner itself, is what SetNativeControl receives.
            nativeIndicatorView.AddSubview(indicatorView);

            SetNativeControl(nativeIndicatorView);

            // Nothing in this renderer stops the animation, and Color is read only here, so later
            // Color changes are not applied.
            indicatorView.StartAnimating();
        }
    }
}
