// Stand-in for the Android device and Mono.Android: only the types and members that NorviRia.Droid
// uses. Activities and services run in this process; what the device shows is written to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        internal bool IsFinishing;

        public Intent Intent { get; internal set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        private bool _isCreating;

        internal void Create()
        {
            _isCreating = true;
            OnCreate(null);
            _isCreating = false;
        }

        /// <summary>Finishes every activity of the task; one that is being created, once OnCreate returns.</summary>
        public void FinishAffinity()
        {
            lock (Activities)
            {
                Activities.ForEach(a => a.IsFinishing = true);
            }
            if (!_isCreating)
            {
                RemoveFinished();
            }
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }

    public abstract class Service : Context
    {
        public virtual void OnCreate()
        {
        }

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }
    }

    namespace Job
    {
        // Imported by MainActivity; nothing of it is used.
        internal class JobService
        {
        }
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000
    }

    public class ContentResolver
    {
    }

    public class Intent
    {
        private readonly Dictionary<string, bool> _extras = new Dictionary<string, bool>();

        public Intent(Context context, Type type) => Type = type;

        internal Type Type { get; }

        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            _extras[name] = value;
            return this;
        }

        public bool GetBooleanExtra(string name, bool defaultValue) => _extras.TryGetValue(name, out var value) ? value : defaultValue;
    }

    /// <summary>
    /// The device's app process: its running activities (one task) and started services. When no
    /// activity is left the app has finished: its services are destroyed and Finished is set.
    /// </summary>
    public class Context
    {
        public static readonly List<App.Activity> Activities = new List<App.Activity>();
        public static readonly ManualResetEventSlim Finished = new ManualResetEventSlim(true);
        public static readonly Dictionary<Type, App.Service> Services = new Dictionary<Type, App.Service>();

        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public PackageManager PackageManager { get; } = new PackageManager();

        public void StartActivity(Intent intent)
        {
            // Creates the activity and runs OnCreate at once, on the caller's thread, ignoring the
            // intent's flags. On Android the call returns first and the system creates the
            // activity later.
            var activity = (App.Activity)Activator.CreateInstance(intent.Type);
            activity.Intent = intent;
            lock (Activities)
            {
                Activities.Add(activity);
                Finished.Reset();
            }
            activity.Create();
            RemoveFinished();
        }

        /// <summary>Removes the finished activities; when none is left, the app's services are destroyed.</summary>
        protected static void RemoveFinished()
        {
            lock (Activities)
            {
                Activities.RemoveAll(a => a.IsFinishing);
                if (Activities.Count > 0)
                {
                    return;
                }
            }
            List<App.Service> services;
            lock (Services)
            {
                services = Services.Values.ToList();
                Services.Clear();
            }
            // Started services are destroyed once the last activity finishes; on Android a started
            // service keeps running until it is stopped.
            services.ForEach(s => s.OnDestroy());
            Finished.Set();
        }

        public void StartService(Intent intent)
        {
            App.Service service;
            lock (Services)
            {
                // A second start of a running service does nothing here, whereas Android delivers
                // it to the service's OnStartCommand.
                if (Services.ContainsKey(intent.Type))
                {
                    return;
                }
                service = (App.Service)Activator.CreateInstance(intent.Type);
                Services.Add(intent.Type, service);
            }
            service.OnCreate();
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MatchAll = 0x20000
    }

    public class ApplicationInfo
    {
        public string PackageName { get; set; }
    }

    public class PackageManager
    {
        /// <summary>The package names installed on the device; the host may install more.</summary>
        public static readonly List<string> Installed = new List<string> { "com.android.systemui", "com.android.settings" };

        /// <summary>
        /// The flags are ignored, and only package names are filled in.
        /// </summary>
        public IList<ApplicationInfo> GetInstalledApplications(PackageInfoFlags flags)
        {
            lock (Installed)
            {
                return Installed.Select(name => new ApplicationInfo { PackageName = name }).ToList();
            }
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public interface IBinder
    {
    }

    /// <summary>Runs each posted callback once after its delay, on a timer thread.</summary>
    public class Handler
    {
        private readonly List<Timer> _timers = new List<Timer>();

        public bool PostDelayed(Action action, long delayMillis)
        {
            lock (_timers)
            {
                // The callback runs on a timer thread, not on the looper thread of the handler as
                // on Android.
                _timers.Add(new Timer(_ => action(), null, delayMillis, Timeout.Infinite));
            }
            return true;
        }

        public void RemoveCallbacksAndMessages(object token)
        {
            lock (_timers)
            {
                // Every pending callback is removed whatever the token; Android removes only those
                // matching a non-null token.
                _timers.ForEach(t => t.Dispose());
                _timers.Clear();
            }
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>The device's id is the machine's name.</summary>
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? Environment.MachineName : null;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Message = 16908299;
        }
    }
}

namespace Android.Graphics
{
    /// <summary>
    /// Holds only a colour name for console output, not Android's ARGB value.
    /// </summary>
    public struct Color
    {
        private readonly string _name;

        private Color(string name) => _name = name;

        public static Color Black => new Color("black");
        public static Color Green => new Color("green");
        public static Color White => new Color("white");
        public static Color Yellow => new Color("yellow");

        public override string ToString() => _name;
    }
}

namespace Android.Util
{
    // Imported by MainActivity; nothing of it is used.
    internal static class Log
    {
    }
}

namespace Android.Media
{
    // Imported by MainActivity; nothing of it is used.
    internal class MediaPlayer
    {
    }
}

namespace Android.Views
{
    public class View : IDisposable
    {
        private readonly List<View> _children = new List<View>();

        public View(Context context) => Context = context;

        public Context Context { get; }
        public int Id { get; set; }
        public Graphics.Color BackgroundColor { get; private set; }

        public void AddView(View child) => _children.Add(child);

        public void SetBackgroundColor(Graphics.Color color) => BackgroundColor = color;

        public T FindViewById<T>(int id) where T : View => Id == id ? this as T : _children.Select(c => c.FindViewById<T>(id)).FirstOrDefault(v => v != null);

        public void Dispose() => Dispose(true);

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum ToastLength
    {
        Short,
        Long
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }
        public Graphics.Color TextColor { get; private set; }

        public void SetTextColor(Graphics.Color color) => TextColor = color;
    }

    public class Toast
    {
        private readonly TextView _text;

        private Toast(Context context, string text)
        {
            _text = new TextView(context) { Id = Resource.Id.Message, Text = text };
            View = new View(context);
            View.AddView(_text);
        }

        public View View { get; }

        /// <summary>
        /// The duration is ignored; Show prints the text at once.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text);

        public void Show() => Console.WriteLine($"toast: {_text.Text} ({_text.TextColor} on {View.BackgroundColor})");
    }

    public class MediaController : View
    {
        public MediaController(Context context) : base(context)
        {
        }
    }

    /// <summary>Plays a video file: reads it at Start and prints what it plays; Completion follows.</summary>
    public class VideoView : View
    {
        private string _path;

        public VideoView(Context context) : base(context)
        {
        }

        public event EventHandler Completion;

        public void SetMediaController(MediaController controller)
        {
        }

        public void SetVideoPath(string path) => _path = path;

        public void Start()
        {
            // Reads the whole file and raises Completion about 100 ms later, whatever the video's
            // length; Android plays it asynchronously and raises Completion when playback ends.
            var bytes = File.ReadAllBytes(_path);
            var hash = BitConverter.ToString(System.Security.Cryptography.SHA256.Create().ComputeHash(bytes)).Replace("-", "");
            Console.WriteLine($"video: playing {_path}, {bytes.Length} bytes, sha256 {hash}");
            System.Threading.Tasks.Task.Delay(100).ContinueWith(_ => Completion?.Invoke(this, EventArgs.Empty));
        }

        public void StopPlayback() => Console.WriteLine("video: stopped");
    }
}
