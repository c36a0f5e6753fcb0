// The launcher: does Android's part for the app on this machine. With the recitation service
// stand-in running where the app's setting points, it starts the activity marked MainLauncher the
// way Android does, waits until the app shows its first page, prints what that page shows (its
// texts, and its lists' items through their item templates), and exits.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Evvanix.Mobile.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Launcher
{
    public static class Launcher
    {
        const string AppAssembly = "Evvanix.Mobile.Droid";

        public static void Main()
        {
            using (new RecitationService.RecitationService(new Uri(Constants.APIURL).Port))
                foreach (var line in Describe(Start()))
                    Console.WriteLine(line);
        }

        /// <summary>
        /// Starts the app's MainLauncher activity and returns the first page it shows.
        /// </summary>
        public static Page Start()
        {
            var shown = new TaskCompletionSource<Page>();
            EventHandler<Page> onShown = (sender, page) => shown.TrySetResult(page);
            FormsAppCompatActivity.PageShown += onShown;
            try
            {
                var launcher = Assembly.Load(AppAssembly).GetTypes()
                    .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                Looper.MainLooper.Post(() => ActivityThread.Launch(launcher));
                if (!shown.Task.Wait(TimeSpan.FromSeconds(60)))
                    throw new TimeoutException("The app showed no page.");
                return shown.Task.Result;
            }
            finally
            {
                FormsAppCompatActivity.PageShown -= onShown;
            }
        }

        /// <summary>
        /// The elements an element shows: a navigation page its current page, a list a view for each
        /// item made by its item template, any other its visible children.
        /// </summary>
        public static IEnumerable<Element> Children(Element element)
        {
            if (element is NavigationPage navigation)
                return new[] { navigation.CurrentPage };
            if (element is ItemsView list)
                return (list.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>()).ToList().Select(item => ItemView(list, item));
            return ((IElementController)element).LogicalChildren.Where(child => !(child is VisualElement visual) || visual.IsVisible);
        }

        public static View ItemView(ItemsView list, object item)
        {
            var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
            var view = (View)template.CreateContent();
            view.BindingContext = item;
            return view;
        }

        /// <summary>
        /// The texts an element shows, in order; each list item is one line. Read on the main thread.
        /// </summary>
        public static IEnumerable<string> Describe(Element element)
        {
            return Looper.MainLooper.Run(() => Lines(element).ToList());
        }

        static IEnumerable<string> Lines(Element element)
        {
            if (element is Label label && !string.IsNullOrEmpty(label.Text))
                yield return label.Text;
            foreach (var child in Children(element))
            {
                var lines = Lines(child);
                if (element is ItemsView)
                    lines = new[] { "  - " + string.Join(" | ", lines) };
                foreach (var line in lines)
                    yield return line;
            }
        }
    }
}
