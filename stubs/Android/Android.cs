// Stand-in for the parts of the Android API (Mono.Android) and AppCompat that the Android head
// calls. There is no Android runtime here: ActivityThread runs an activity's lifecycle the way
// Android does, on the main thread (the main looper), and Log and Toast write to the console.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Android calls this form only for activities that persist across reboots.
        /// </summary>
        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        public virtual void OnBackPressed()
        {
        }

        internal void Launch()
        {
            OnCreate(null);
            OnStart();
            OnResume();
        }
    }

    /// <summary>
    /// Creates an activity and takes it through its start, as Android does for an Intent.
    /// </summary>
    public static class ActivityThread
    {
        public static Activity Launch(Type activityType)
        {
            var activity = (Activity)System.Activator.CreateInstance(activityType);
            activity.Launch();
            return activity;
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        public virtual void StartActivity(Intent intent)
        {
            Looper.MainLooper.Post(() => ActivityThread.Launch(intent.ActivityType));
        }
    }

    public class Intent
    {
        public Intent(Context packageContext, Type type)
        {
            ActivityType = type;
        }

        internal Type ActivityType { get; }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public class PersistableBundle
    {
    }

    /// <summary>
    /// The main thread. There is no UI thread here: work posted to the main looper runs in order on
    /// its own thread, and a caller such as the launcher or a test runs work on the main thread by
    /// entering it with Run, as Android's instrumentation does; either way one piece of work runs
    /// at a time.
    /// </summary>
    public sealed class Looper
    {
        public static Looper MainLooper { get; } = new Looper();

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        Looper()
        {
            new Thread(() =>
            {
                foreach (var work in queue.GetConsumingEnumerable())
                {
                    try
                    {
                        Run(work);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("FATAL EXCEPTION: main " + e);
                    }
                }
            }) { IsBackground = true, Name = "main" }.Start();
        }

        public bool IsCurrentThread => Monitor.IsEntered(queue);

        public void Post(Action work) => queue.Add(work);

        public void Run(Action work)
        {
            lock (queue)
                work();
        }

        public T Run<T>(Func<T> work)
        {
            lock (queue)
                return work();
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Renumbers library resources on a device; there are none to renumber here.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            Console.WriteLine("D/" + tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string uriString;

        Uri(string uriString)
        {
            this.uriString = uriString;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => uriString;
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast
    {
        readonly string text;
        readonly ToastLength duration;

        Toast(string text, ToastLength duration)
        {
            this.text = text;
            this.duration = duration;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        public void Show()
        {
            Console.WriteLine("Toast (" + duration + "): " + text);
        }
    }

    /// <summary>
    /// No media is decoded here: a source is ready as soon as it is set, its length stays unknown
    /// (-1, as Android gives for a live stream), and the position is the time spent playing.
    /// </summary>
    public class VideoView
    {
        readonly System.Diagnostics.Stopwatch played = new System.Diagnostics.Stopwatch();

        public VideoView(Context context)
        {
        }

        public event EventHandler Prepared;

        public bool IsPlaying => played.IsRunning;

        public int Duration => -1;

        public int CurrentPosition => (int)played.ElapsedMilliseconds;

        public void SetVideoURI(Net.Uri uri)
        {
            played.Reset();
            Prepared?.Invoke(this, EventArgs.Empty);
        }

        public void Start() => played.Start();

        public void Pause() => played.Stop();
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Activity
    {
    }
}
