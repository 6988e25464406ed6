// The phone's Xamarin.Forms platform, what the Android head's Forms.Init set up: Device.PlatformServices runs every
// BeginInvokeOnMainThread, timer and UI continuation on one main-thread pump, reports Android and a phone, and the
// system resources and the push hub registration are put into DependencyService. Call Start before creating App.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GarleRex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarleRex.Platform
{
    /// <summary>
    /// Every Device call lands in the nested PlatformServices, which queues work on the pump thread
    /// and answers everything else with fixed values, so nothing here measures, styles or stores as
    /// a device would.
    /// </summary>
    public static class PhonePlatform
    {
        static readonly BlockingCollection<Action> _queue = new();
        static readonly HashSet<Timer> _timers = new();
        static Thread _mainThread;

        public static NotificationHubService NotificationHub { get; } = new();

        public static bool IsMainThread => Thread.CurrentThread == _mainThread;

        public static void Start()
        {
            lock (_queue)
            {
                if (_mainThread != null) return;
                _mainThread = new Thread(Pump) { IsBackground = true, Name = "main" };
                _mainThread.Start();
            }

            Device.PlatformServices = new PlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new PhoneInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.RegisterSingleton<INotificationHubService>(NotificationHub);
        }

        #region Main thread
        public static Task InvokeAsync(Action action) => InvokeAsync(() => { action(); return Task.FromResult(true); });

        public static Task<T> InvokeAsync<T>(Func<T> function) => InvokeAsync(() => Task.FromResult(function()));

        public static Task InvokeAsync(Func<Task> function) => InvokeAsync(async () => { await function(); return true; });

        /// <summary>Runs the function on the main thread; completes when its task does.</summary>
        public static Task<T> InvokeAsync<T>(Func<Task<T>> function)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async () =>
            {
                try { done.SetResult(await function()); }
                catch (Exception ex) { done.SetException(ex); }
            });
            return done.Task;
        }

        /// <summary>Completes once nothing is queued on the main thread and no timer is pending.</summary>
        public static async Task WaitIdleAsync(TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(30));
            while (true)
            {
                await InvokeAsync(() => { });
                lock (_timers) if (_queue.Count == 0 && _timers.Count == 0) return;
                if (DateTime.UtcNow > end) throw new TimeoutException("The main thread did not become idle.");
                await Task.Delay(10);
            }
        }

        internal static void Post(Action action) => _queue.Add(action);

        internal static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Post(() =>
            {
                var again = false;
                try { again = callback(); }
                finally
                {
                    if (again) timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else { lock (_timers) _timers.Remove(timer); timer.Dispose(); }
                }
            }));
            lock (_timers) _timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        static void Pump()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception ex) { Console.Error.WriteLine($"[main thread] {ex}"); }
            }
        }

        /// <summary>Brings awaits started on the main thread back to it, as on the phone.</summary>
        sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => PhonePlatform.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread) d(state); else InvokeAsync(() => d(state)).GetAwaiter().GetResult();
            }

            public override SynchronizationContext CreateCopy() => this;
        }
        #endregion

        sealed class PlatformServices : IPlatformServices
        {
            static readonly HttpClient _http = new();

            public bool IsInvokeRequired => !IsMainThread;

            /// <summary>
            /// This is always Light, while the Android platform reports the system's dark or light
            /// setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => Post(action);

            public Ticker CreateTicker() => new MainThreadTicker();

            /// <summary>
            /// Forms scans these assemblies for Dependency and renderer attributes; the Android
            /// platform returns every loaded assembly, so a registration in any other assembly is
            /// not found here.
            /// </summary>
            public Assembly[] GetAssemblies() =>
                new[] { typeof(INotificationHubService).Assembly, typeof(Element).Assembly, typeof(Xamarin.Forms.Xaml.Extensions).Assembly };

            public string GetHash(string input) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(input)));

            public string GetMD5Hash(string input) => GetHash(input);

            /// <summary>The Android sizes, in dp.</summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
                NamedSize.Body => 16, NamedSize.Caption => 12, NamedSize.Header => 96, NamedSize.Subtitle => 16, NamedSize.Title => 24,
                _ => typeof(InputView).IsAssignableFrom(targetElementType) ? 18 : 14
            };

            /// <summary>
            /// This always gives Color.Default, whereas Android resolves the name against the
            /// system's color resources.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => _http.GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("The phone keeps no isolated storage.");

            public void OpenUriAction(Uri uri) => Xamarin.Essentials.Browser.OpenAsync(uri);

            public void StartTimer(TimeSpan interval, Func<bool> callback) => PhonePlatform.StartTimer(interval, callback);

            public void QuitApplication() => throw new NotSupportedException("An Android app does not quit itself.");

            /// <summary>
            /// Nothing is measured: every native view gets size zero here, while Android measures
            /// the view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
        }

        sealed class MainThreadTicker : Ticker
        {
            Timer _timer;

            protected override void EnableTimer() => _timer = new Timer(_ => Post(() => SendSignals()), null, 16, 16);

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        sealed class PhoneInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 2340);

            public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 2340 / ScalingFactor);

            public override double ScalingFactor => 2.75;
        }

        sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
