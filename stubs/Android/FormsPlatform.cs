// Stand-in for the Xamarin.Forms Android platform (Xamarin.Forms.Platform.Android): Forms.Init gives
// Xamarin.Forms what a platform gives it, and FormsAppCompatActivity shows the application's pages,
// creating the renderers registered for their views. Nothing is drawn: there is no screen here.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            // Fixed to Phone here, unlike Xamarin.Forms on Android, which picks Phone or Tablet
            // from the screen size.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        Application application;
        Page shownPage;

        /// <summary>
        /// Raised each time the application's main page is shown.
        /// </summary>
        public static event EventHandler<Page> PageShown;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            // As on Android, PushAsync outside a NavigationPage reaches the platform, which refuses it.
            application.NavigationProxy.Inner = new PlatformNavigation();
            application.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(Application.MainPage))
                    ShowMainPage();
            };
            ShowMainPage();
        }

        protected override void OnStart()
        {
            base.OnStart();
            application?.SendStart();
        }

        void ShowMainPage()
        {
            shownPage?.SendDisappearing();
            shownPage = application.MainPage;
            if (shownPage == null)
                return;
            if (shownPage is NavigationPage navigation)
            {
                navigation.Pushed += (sender, args) => Render(args.Page);
                Render(navigation.CurrentPage);
            }
            else
            {
                Render(shownPage);
            }
            shownPage.SendAppearing();
            PageShown?.Invoke(this, shownPage);
        }

        /// <summary>
        /// Gives each view that has a registered renderer its renderer.
        /// </summary>
        void Render(Element element)
        {
            var rendererType = element is VisualElement ? Registrar.Registered.GetHandlerType(element.GetType()) : null;
            if (rendererType != null && typeof(IVisualElementRenderer).IsAssignableFrom(rendererType))
                ((IVisualElementRenderer)Activator.CreateInstance(rendererType, this)).SetElement((VisualElement)element);
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Render(child);
        }
    }

    public interface IVisualElementRenderer
    {
        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : IVisualElementRenderer where TView : View
    {
        protected ViewRenderer(Context context)
        {
            Context = context;
        }

        protected Context Context { get; }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = (TView)element;
            Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
        }
    }

    class PlatformNavigation : NavigationProxy
    {
        protected override Task OnPushAsync(Page page, bool animated)
        {
            throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// Gives an empty dictionary, unlike Xamarin.Forms on Android, whose provider supplies the
        /// Device.Styles entries such as TitleStyle.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// Work sent to the main thread and timers' callbacks are posted to the main looper.
    /// </summary>
    class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

        /// <summary>
        /// Always Light in this stub, unlike Xamarin.Forms on Android, which reports the device's
        /// dark or light mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

        public Ticker CreateTicker() => new TimerTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 18;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// The cancellation token is ignored here, unlike Xamarin.Forms on Android, which passes it
        /// to the download.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri);

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage();

        /// <summary>
        /// Only writes the URI to the console, unlike Xamarin.Forms on Android, which starts an
        /// activity to view it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("Open: " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(state => Looper.MainLooper.Post(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => Environment.Exit(0);

        /// <summary>
        /// Returns an empty size instead of measuring a native view, as Xamarin.Forms on Android
        /// does.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
    }

    /// <summary>
    /// The application's isolated storage, where Forms caches downloaded images.
    /// </summary>
    class IsolatedStorage : IIsolatedStorageFile
    {
        readonly System.IO.IsolatedStorage.IsolatedStorageFile store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication();

        public Task CreateDirectoryAsync(string path)
        {
            store.CreateDirectory(path);
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(store.DirectoryExists(path));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(store.FileExists(path));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(store.GetLastWriteTime(path));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            Task.FromResult<Stream>(store.OpenFile(path, mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(store.OpenFile(path, mode, access, share));
    }

    class TimerTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer()
        {
            // Ticks on a thread-pool timer every 16 ms, unlike Xamarin.Forms on Android, whose
            // ticker runs on the UI thread.
            timer = new Timer(state => SendSignals(), null, 0, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}
