/*
 * Hands out named async locks: each id gets its own one-slot semaphore, created on first use and
 * kept for the life of the object. Callers wait with a timeout. The returned IDisposable releases
 * the lock, so it fits a using block, and different ids do not block each other.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GarleRex.Models
{
    public class AsyncLocks
    {
        private class LockReleaser : IDisposable
        {
            private readonly SemaphoreSlim _release;

            public LockReleaser(SemaphoreSlim release)
            {
                _release = release;
            }

            public void Dispose()
            {
                _release.Release();
            }
        }

        private readonly Dictionary<string, SemaphoreSlim> _locks =
            new Dictionary<string, SemaphoreSlim>();

        public async Task<IDisposable> LockAsync(string lockId, TimeSpan timeout)
        {
            SemaphoreSlim semaphoreLock;
            lock (_locks)
            {
                if (!_locks.TryGetValue(lockId, out semaphoreLock))
                {
                    semaphoreLock = new SemaphoreSlim(1, 1);
                    _locks.Add(lockId, semaphoreLock);
                }
            }

            // The lock is not reentrant: a holder that asks again for the same id waits and then
            // gets a TimeoutException.
            if (await semaphoreLock.WaitAsync(timeout))
            {
                return new LockReleaser(semaphoreLock);
            }
            else
            {
                throw new TimeoutException();
            }
        }
    }
}
