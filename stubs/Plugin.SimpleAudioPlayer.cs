// Stands in for Plugin.SimpleAudioPlayer (Xam.Plugin.SimpleAudioPlayer): the phone's speaker. A loaded sound lasts
// as long as its WAV header says (anything else is taken as 8 kHz 8-bit telephone audio) and ends by itself; playing,
// pausing, stopping and the end are reported to the host through Xamarin.Essentials.DeviceActions ("audio: ...").
using System;
using System.IO;
using System.Threading;
using Xamarin.Essentials;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer : IDisposable
    {
        event EventHandler PlaybackEnded;
        double Duration { get; }
        bool IsPlaying { get; }
        bool Load(Stream audioStream);
        void Play();
        void Pause();
        void Stop();
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer Current { get; } = new Speaker();
    }

    public sealed class Speaker : ISimpleAudioPlayer
    {
        readonly object _lock = new();
        Timer _end;
        byte[] _sound;
        double _played;
        int _run;
        DateTime _since;

        public event EventHandler PlaybackEnded;

        public double Duration { get; private set; }

        public bool IsPlaying { get; private set; }

        public bool Load(Stream audioStream)
        {
            Stop();
            using var bytes = new MemoryStream();
            audioStream.CopyTo(bytes);
            _sound = bytes.ToArray();
            // A WAV header gives the bytes per second (offset 28) and the data follows the 44-byte header.
            var wav = _sound.Length > 44 && _sound[0] == 'R' && _sound[8] == 'W' && BitConverter.ToInt32(_sound, 28) > 0;
            Duration = wav ? (_sound.Length - 44) / (double)BitConverter.ToInt32(_sound, 28) : _sound.Length / 8000.0;
            return true;
        }

        public void Play()
        {
            lock (_lock)
            {
                if (_sound == null || IsPlaying) return;
                (IsPlaying, _since) = (true, DateTime.UtcNow);
                var run = ++_run;
                _end = new Timer(_ => Finish(run), null, TimeSpan.FromSeconds(Math.Max(0, Duration - _played)), Timeout.InfiniteTimeSpan);
            }
            DeviceActions.Report("audio", $"playing {_sound.Length} bytes, {Duration - _played:0.0} s left");
        }

        public void Pause()
        {
            lock (_lock)
            {
                if (!IsPlaying) return;
                Halt();
                _played += (DateTime.UtcNow - _since).TotalSeconds;
            }
            DeviceActions.Report("audio", "paused");
        }

        public void Stop()
        {
            lock (_lock)
            {
                if (!IsPlaying && _played == 0) return;
                Halt();
                _played = 0;
            }
            DeviceActions.Report("audio", "stopped");
        }

        public void Dispose() => Stop();

        void Halt()
        {
            IsPlaying = false;
            _end?.Dispose();
            _end = null;
        }

        void Finish(int run)
        {
            lock (_lock)
            {
                if (!IsPlaying || run != _run) return;
                Halt();
                _played = 0;
            }
            DeviceActions.Report("audio", "ended");
            PlaybackEnded?.Invoke(this, EventArgs.Empty);
        }
    }
}
