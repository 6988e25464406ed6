// Stands in for Plugin.Media and Plugin.Media.Abstractions (Xam.Plugin.Media): the camera and the gallery.
// Host/test control surface (class MediaDevice): ImagePath is the image file the user takes or picks next
// (null: the user cancels, the call answers null); HasCamera / HasGallery say which sources the phone offers.
// Taking a photo copies the file into the phone's camera folder (a "Camera" folder under the temp directory).
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full, MaxWidthHeight, Custom }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
    }

    public class StoreCameraMediaOptions
    {
        public bool? AllowCropping { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public bool SaveToAlbum { get; set; }
    }

    public sealed class MediaFile : IDisposable
    {
        public MediaFile(string path) => Path = path;

        public string Path { get; }

        public Stream GetStreamWithImageRotatedForExternalStorage() => File.OpenRead(Path);

        public void Dispose() { }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default);
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaDevice();
    }

    public sealed class MediaDevice : IMedia
    {
        public static string ImagePath { get; set; }
        public static bool HasCamera { get; set; } = true;
        public static bool HasGallery { get; set; } = true;

        public Task<bool> Initialize() => Task.FromResult(true);
        public bool IsTakePhotoSupported => HasCamera;
        public bool IsPickPhotoSupported => HasGallery;

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default) =>
            Task.FromResult(ImagePath == null ? null : new MediaFile(Path.GetFullPath(ImagePath)));

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default)
        {
            if (ImagePath == null)
                return Task.FromResult<MediaFile>(null);
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Camera")).FullName;
            var photo = Path.Combine(folder, $"IMG_{DateTime.Now:yyyyMMdd_HHmmss_fff}{Path.GetExtension(ImagePath)}");
            File.Copy(ImagePath, photo);
            return Task.FromResult(new MediaFile(photo));
        }
    }
}
