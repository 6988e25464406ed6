using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Valbevex.Domain.Models;

namespace GarleRex.Services
{
    /// <summary>
    /// Keeps media in memory until its expiry; an expired entry is dropped when next read.
    /// </summary>
    public class MemoryMediaCacheProvider : IMediaCacheProvider
    {
        /// <summary>
        /// How long media stored without an expiry is kept.
        /// </summary>
        public static readonly TimeSpan DefaultLifetime = TimeSpan.FromMinutes(30);

        private readonly ConcurrentDictionary<string, (UserMediaDto Media, DateTimeOffset Expiry)> _items = new ConcurrentDictionary<string, (UserMediaDto, DateTimeOffset)>();

        public void Set(string key, UserMediaDto media, DateTimeOffset absoluteExpiry)
        {
            _items[key] = (media, absoluteExpiry);
        }

        public void Set(string key, UserMediaDto media)
        {
            Set(key, media, DateTimeOffset.UtcNow.Add(DefaultLifetime));
        }

        public UserMediaDto Get(string key)
        {
            if (!_items.TryGetValue(key, out var item))
                return null;

            if (item.Expiry > DateTimeOffset.UtcNow)
                return item.Media;

            // Only this expired entry goes, not one stored under the key meanwhile.
            _items.TryRemove(new KeyValuePair<string, (UserMediaDto, DateTimeOffset)>(key, item));
            return null;
        }
    }
}
