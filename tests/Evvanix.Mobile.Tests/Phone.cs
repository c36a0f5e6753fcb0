using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.OS;
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Evvanix.Mobile.Tests
{
    /// <summary>
    /// Starts the app as the launcher does, against the tests' own recitation service, and uses it as
    /// a user does, on the main thread: taps run a tap gesture's command with the parameter its
    /// binding gives.
    /// </summary>
    static class Phone
    {
        static readonly Lazy<RecitationService.RecitationService> service =
            new Lazy<RecitationService.RecitationService>(() => new RecitationService.RecitationService(FreePort()));

        /// <summary>
        /// A first start: nothing saved, the default language.
        /// </summary>
        public static Page Start()
        {
            foreach (var key in new[] { Constants.FavoritesPrefKey, Constants.RecentViewedPrefKey })
                Preferences.Set(key, null);
            Preferences.Set(Constants.CurrentLanguageKey, 1);
            LocalizationService.Current.CultureInfo = null;
            return Restart();
        }

        /// <summary>
        /// Starts the app again, keeping what was saved.
        /// </summary>
        public static Page Restart()
        {
            Constants.APIURL = service.Value.Url;
            return Launcher.Launcher.Start();
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The page on show, inside its navigation page if it has one.
        /// </summary>
        public static Page Shown
        {
            get
            {
                var page = Application.Current.MainPage;
                return page is NavigationPage navigation ? navigation.CurrentPage : page;
            }
        }

        public static T Shows<T>() where T : Page => Assert.IsType<T>(Shown);

        /// <summary>
        /// Everything an element shows, itself included, with its lists' item views.
        /// </summary>
        public static IEnumerable<Element> Elements(Element root)
        {
            return Looper.MainLooper.Run(() => new[] { root }.Concat(Launcher.Launcher.Children(root).SelectMany(Elements)).ToList());
        }

        public static Label Label(Element root, string text) => Elements(root).OfType<Label>().First(l => l.Text == text);

        public static ItemsView List(Element root, object items) => Elements(root).OfType<ItemsView>().First(l => l.ItemsSource == items);

        /// <summary>
        /// The view a list shows for its first item that matches, once the list has it.
        /// </summary>
        public static View Item<T>(ItemsView list, Func<T, bool> match)
        {
            WaitUntil(() => list.ItemsSource.Cast<T>().Any(match));
            return Looper.MainLooper.Run(() => Launcher.Launcher.ItemView(list, list.ItemsSource.Cast<T>().First(match)));
        }

        /// <summary>
        /// Taps the element: the tap gesture on it or the nearest element around it, else inside it.
        /// </summary>
        public static void Tap(Element element) => Looper.MainLooper.Run(() =>
        {
            var around = new List<Element>();
            for (var e = element; e != null; e = e.Parent)
                around.Add(e);
            var view = around.Concat(Elements(element)).OfType<View>()
                .First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
        });

        /// <summary>
        /// Waits until the condition holds, then until the main thread has done the work already
        /// sent to it, such as the other bindings that the same change updates.
        /// </summary>
        public static void WaitUntil(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!Looper.MainLooper.Run(condition))
            {
                Assert.True(DateTime.UtcNow < deadline, "Timed out waiting.");
                Thread.Sleep(20);
            }
            var idle = new ManualResetEventSlim();
            Looper.MainLooper.Post(idle.Set);
            Assert.True(idle.Wait(TimeSpan.FromSeconds(10)), "Timed out waiting.");
        }
    }
}
