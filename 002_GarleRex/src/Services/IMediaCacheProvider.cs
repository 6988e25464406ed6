/*
 * Declares storing and fetching media DTOs by string key, optionally with an absolute expiry.
 */
using Valbevex.Domain.Models;
using System;

namespace GarleRex.Services
{
    public interface IMediaCacheProvider
    {
        void Set(string key, UserMediaDto media, DateTimeOffset absoluteExpiry);

        void Set(string key, UserMediaDto media);

        UserMediaDto Get(string key);
    }
}
