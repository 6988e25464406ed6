using System;
using System.Collections.Generic;

namespace GarleRex.Services
{
    /// <summary>
    /// Maps a file extension to its MIME type, and tells which image types can be uploaded.
    /// </summary>
    public static class MimeTypeMap
    {
        private const string DefaultMimeType = "application/octet-stream";

        private static readonly Dictionary<string, string> _mimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".jpg", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".png", "image/png" },
            { ".gif", "image/gif" },
            { ".bmp", "image/bmp" },
            { ".heic", "image/heic" },
            { ".mp3", "audio/mpeg" },
            { ".m4a", "audio/mp4" },
            { ".wav", "audio/wav" },
            { ".txt", "text/plain" },
            { ".pdf", "application/pdf" },
        };

        private static readonly HashSet<string> _supportedImages = new HashSet<string> { "image/jpeg", "image/png", "image/gif", "image/bmp", "image/heic" };

        /// <summary>
        /// The extension may come with or without its dot; an unknown one gives application/octet-stream.
        /// </summary>
        public static string GetMimeType(string extension)
        {
            if (string.IsNullOrEmpty(extension))
                return DefaultMimeType;

            return _mimeTypes.TryGetValue(extension.StartsWith(".") ? extension : "." + extension, out string mimeType) ? mimeType : DefaultMimeType;
        }

        public static bool IsSupportedImage(string mimeType)
        {
            return mimeType != null && _supportedImages.Contains(mimeType);
        }
    }
}
