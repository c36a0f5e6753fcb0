// Stand-in for Xamarin.Essentials.MainThread (the served package throws on this platform). Work runs
// at once on the main thread, and is sent there from any other thread through the platform that
// Xamarin.Forms was given, as Essentials posts it to Android's main looper.
using System;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (Device.IsInvokeRequired)
                Device.BeginInvokeOnMainThread(action);
            else
                action();
        }
    }
}
