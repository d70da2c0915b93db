// Stand-in for the Xamarin.Forms Android platform (Xamarin.Forms.Platform.Android) and for
// Xamarin.Essentials' Android Platform: runs Forms core without a device. Pages appearing and alerts
// are written to the console; each alert is answered as its one button.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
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
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            if (IsInitialized)
            {
                return;
            }
            IsInitialized = true;
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Forms), Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine($"alert: {alert.Title}: {alert.Message} [{alert.Cancel}]");
                alert.SetResult(false);
            });
        }

        private class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        private class TimerTicker : Ticker
        {
            private bool _enabled;

            protected override async void EnableTimer()
            {
                _enabled = true;
                while (_enabled)
                {
                    await Task.Delay(16);
                    SendSignals();
                }
            }

            protected override void DisableTimer() => _enabled = false;
        }

        private class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Runs the action at once on the calling thread; the Android platform posts it to the
            /// UI thread.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => action();
            public Ticker CreateTicker() => new TimerTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => input.GetHashCode().ToString("x");
            public string GetMD5Hash(string input) => GetHash(input);
            /// <summary>
            /// Fixed sizes here: 24 for Title and 14 for every other NamedSize.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size == NamedSize.Title ? 24 : 14;
            public Color GetNamedColor(string name) => Color.Default;
            /// <summary>
            /// Throws here, where the Android platform downloads the stream.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => Console.WriteLine($"open: {uri}");
            public void QuitApplication() => Console.WriteLine("quit");
            /// <summary>
            /// Returns an empty size instead of measuring a native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

            public async void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                do
                {
                    await Task.Delay(interval);
                }
                while (callback());
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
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

    public interface IVisualElementRenderer : IDisposable
    {
        void SetElement(VisualElement element);
    }

    public class ViewRenderer<TView, TNativeView> : global::Android.Views.View, IVisualElementRenderer where TView : View where TNativeView : global::Android.Views.View
    {
        public ViewRenderer(Context context) : base(context)
        {
        }

        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected void SetNativeControl(TNativeView control) => Control = control;

        /// <summary>Releases the native control and the element, as the platform's renderer does.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Control = null;
                Element = null;
            }
        }
    }

    /// <summary>
    /// Shows the application's pages: Shell content is created as Android's Shell renderer does,
    /// pages are enabled when added or pushed, and the views of an appearing page get the renderers
    /// exported for them, disposed when the page disappears.
    /// </summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private readonly List<(Page Page, IVisualElementRenderer Renderer)> _renderers = new List<(Page, IVisualElementRenderer)>();

        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            application.DescendantAdded += (sender, e) =>
            {
                if (e.Element is Page page)
                {
                    page.IsPlatformEnabled = true;
                }
            };
            application.ModalPushing += (sender, e) => e.Modal.IsPlatformEnabled = true;
            application.ModalPopped += (sender, e) => (application.MainPage.Navigation.ModalStack.LastOrDefault() ?? (application.MainPage as Shell)?.CurrentPage)?.SendAppearing();
            application.PageAppearing += OnPageAppearing;
            application.PageDisappearing += OnPageDisappearing;
            application.MainPage.IsPlatformEnabled = true;
            if (application.MainPage is Shell shell)
            {
                shell.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(Shell.CurrentState))
                    {
                        ShowShellContent(shell);
                    }
                };
                ShowShellContent(shell);
            }
            else
            {
                application.MainPage.SendAppearing();
            }
        }

        private static void ShowShellContent(Shell shell) => ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();

        private void OnPageAppearing(object sender, Page page)
        {
            Console.WriteLine($"page: {page.GetType().Name} appearing, title \"{page.Title}\"");
            foreach (var view in page.Descendants().OfType<VisualElement>())
            {
                var rendererType = Registrar.Registered.GetHandlerType(view.GetType());
                if (rendererType != null)
                {
                    var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType, this);
                    _renderers.Add((page, renderer));
                    renderer.SetElement(view);
                }
            }
        }

        private void OnPageDisappearing(object sender, Page page)
        {
            foreach (var item in _renderers.Where(r => r.Page == page).ToList())
            {
                item.Renderer.Dispose();
                _renderers.Remove(item);
            }
        }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Does nothing here; Xamarin.Essentials keeps the activity for later API calls.
        /// </summary>
        public static void Init(global::Android.App.Activity activity, Bundle bundle)
        {
        }

        /// <summary>
        /// Does nothing here; Xamarin.Essentials completes its pending permission requests.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
