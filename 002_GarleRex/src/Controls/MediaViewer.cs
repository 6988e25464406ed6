using System;
using System.Collections.Generic;
using GarleRex.Helpers;
using GarleRex.Services;
using Microsoft.AppCenter.Crashes;
using Valbevex.Domain;
using Xamarin.Forms;

namespace GarleRex.Controls
{
    /// <summary>
    /// Shows a user's media image (for example the profile photo thumbnail), fetched through the
    /// media viewer service once Oid, MediaId and MediaService are all set.
    /// </summary>
    public class MediaViewer : Frame
    {
        #region Bindable Properties

        public static readonly BindableProperty OidProperty = BindableProperty.Create(nameof(Oid), typeof(Guid?), typeof(MediaViewer), propertyChanged: OnMediaChanged);
        public static readonly BindableProperty MediaIdProperty = BindableProperty.Create(nameof(MediaId), typeof(Guid?), typeof(MediaViewer), propertyChanged: OnMediaChanged);
        public static readonly BindableProperty MediaOptionProperty = BindableProperty.Create(nameof(MediaOption), typeof(MediaFetch), typeof(MediaViewer), MediaFetch.Thumbnail, propertyChanged: OnMediaChanged);
        public static readonly BindableProperty MediaServiceProperty = BindableProperty.Create(nameof(MediaService), typeof(IMediaViewerService), typeof(MediaViewer), propertyChanged: OnMediaChanged);

        public Guid? Oid { get => (Guid?)GetValue(OidProperty); set => SetValue(OidProperty, value); }
        public Guid? MediaId { get => (Guid?)GetValue(MediaIdProperty); set => SetValue(MediaIdProperty, value); }
        public MediaFetch MediaOption { get => (MediaFetch)GetValue(MediaOptionProperty); set => SetValue(MediaOptionProperty, value); }
        public IMediaViewerService MediaService { get => (IMediaViewerService)GetValue(MediaServiceProperty); set => SetValue(MediaServiceProperty, value); }

        #endregion

        private readonly Image _image = new Image { Aspect = Aspect.AspectFill };

        public MediaViewer()
        {
            HasShadow = false;
            IsClippedToBounds = true;
            BackgroundColor = Color.Transparent;
            Content = _image;
        }

        private static async void OnMediaChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var viewer = (MediaViewer)bindable;
            if (viewer.Oid == null || viewer.MediaId == null || viewer.MediaService == null)
            {
                viewer._image.Source = null;
                return;
            }

            try
            {
                var media = await viewer.MediaService.GetMediaAsync(viewer.Oid.Value, viewer.MediaId.Value, viewer.MediaOption);
                if (media?.Media == null)
                    return;

                viewer._image.Source = media.ToImageSource();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                    { "Category", nameof(MediaViewer) },
                    { "Type", "GetMediaAsync" },
                    { "Message", ex.Message }
                });
            }
        }
    }
}
