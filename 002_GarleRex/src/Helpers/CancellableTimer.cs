/*
 * Runs a callback once or repeatedly on the Xamarin.Forms device timer and lets the caller stop
 * it. The constructor starts the timer at once, so the first firing comes one interval later.
 * Cancel only flags the token, and the next tick sees the flag and stops the timer by returning
 * false.
 */
using System;
using System.Threading;
using Xamarin.Forms;

namespace GarleRex.Helpers
{
    public class CancellableTimer
    {
        readonly TimeSpan _timespan;
        readonly Action _callback;
        readonly bool _recurring;

        CancellationTokenSource _cancellation;

        public CancellableTimer(TimeSpan timespan, Action callback, bool recurring = false)
        {
            _timespan = timespan;
            _callback = callback;
            _recurring = recurring;
            _cancellation = new CancellationTokenSource();

            // The tick closure keeps its own reference because Cancel swaps the field to null.
            var localToken = _cancellation;
            Device.StartTimer(_timespan,
                () =>
                {
                    if (localToken.IsCancellationRequested)
                    {
                        try
                        {
                            localToken.Dispose();
                        }
                        catch (Exception) { }
                        return false;
                    }
                    _callback?.Invoke();

                    // A one-shot timer frees its token after firing, so a later Cancel reaches a
                    // disposed source; that is why Cancel catches ObjectDisposedException.
                    if (!_recurring)
                    {
                        try
                        {
                            localToken.Dispose();
                        }
                        catch (Exception) { }
                    }

                    return _recurring;
                });
        }

        public void Cancel()
        {
            try
            {
                // The exchange leaves null behind, so a second Cancel does nothing.
                Interlocked.Exchange(ref _cancellation, null)?.Cancel();
            }
            catch (ObjectDisposedException) { }
        }
    }
}
