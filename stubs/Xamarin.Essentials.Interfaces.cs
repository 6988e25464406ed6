// Stands in for Xamarin.Essentials.Interfaces (Xamarin.Essentials.Interfaces, Xamarin.Essentials.Implementation):
// IMainThread and its implementation, which forwards to Xamarin.Essentials.MainThread (the phone's main thread).
using System;

namespace Xamarin.Essentials.Interfaces
{
    public interface IMainThread
    {
        void BeginInvokeOnMainThread(Action action);
    }
}

namespace Xamarin.Essentials.Implementation
{
    public class MainThreadImplementation : Xamarin.Essentials.Interfaces.IMainThread
    {
        public void BeginInvokeOnMainThread(Action action) => MainThread.BeginInvokeOnMainThread(action);
    }
}
