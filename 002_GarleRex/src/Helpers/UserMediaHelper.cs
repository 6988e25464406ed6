/*
 * Helpers for user media. GetMediaCacheKey builds a lower-case key of the form id/fetch-option.
 * ToImageSource copies the media into a fresh memory stream each time the image is loaded. All
 * copies share one semaphore under a fixed key, so only one copy runs at a time across all media.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Valbevex.Domain;
using Valbevex.Domain.Models;
using Xamarin.Forms;

namespace GarleRex.Helpers
{
    public static class UserMediaHelper
    {
        private static readonly ConcurrentDictionary<string, SemaphoreSlim> _locks = new ConcurrentDictionary<string, SemaphoreSlim>();

        public static string GetCacheKey(this UserMediaDto self) => GetMediaCacheKey(self.Id, self.FetchOption);

        public static string GetMediaCacheKey(Guid mediaId, MediaFetch fetchOption) => $"{mediaId.ToString().ToLower()}/{fetchOption.ToString().ToLower()}";

        public static ImageSource ToImageSource(this UserMediaDto self)
        {
            return new StreamImageSource
            {
                Stream = async c =>
                {
                    MemoryStream stream = new MemoryStream();
                    try
                    {                        
                        await self.CopyMediaToAsync(stream);
                        return stream;
                    }
                    catch (Exception)
                    {
                        // A failed copy still returns the stream instead of throwing, so the image
                        // gets whatever was written, possibly nothing.
                        return stream;
                    }
                }
            };
        }

        public static async Task CopyMediaToAsync(this UserMediaDto self, Stream stream)
        {
            var semaphoreSlim = _locks.GetOrAdd("CopyMediaToAsync", new SemaphoreSlim(1, 1));
            await semaphoreSlim.WaitAsync();
            try
            {
                await self.Media.CopyToAsync(stream);
                // Rewinding both streams lets the same media be copied again and lets the copy be
                // read from its start, so Media must be seekable.
                self.Media.Position = 0;
                stream.Position = 0;
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }
    }
}
