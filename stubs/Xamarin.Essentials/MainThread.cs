// Stand-in for Xamarin.Essentials.MainThread (the served package throws on this platform). This
// machine has no UI thread, so the caller's thread is the main thread and work runs inline, as
// Essentials does when it is called on the main thread.
using System;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => action();
    }
}
