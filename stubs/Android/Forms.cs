// Stand-in for Xamarin.Forms' Android platform assembly: Forms.Init, renderer registration and the
// application activity. Only what the project's code calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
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
        private static bool alertsShown;

        internal static Context Context { get; private set; }

        /// <summary>What the platform does before an app runs.</summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices();
            // This stub always uses Phone; Xamarin.Forms on Android picks Phone or Tablet from the
            // device's screen size.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, PropertiesDeserializer>();
            // The app's package holds all its assemblies: load them, so that their renderers register.
            LoadReferences(activity.GetType().Assembly, new HashSet<string>());
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            if (!alertsShown)
            {
                alertsShown = true;
                // Every DisplayAlert is printed and answered at once: true when it has an accept
                // button, else false. Xamarin.Forms on Android shows a dialog and completes only
                // when the user taps a button.
                MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Forms), Page.AlertSignalName, (page, alert) =>
                {
                    Screen.Write("[alert] " + alert.Title + ": " + alert.Message + " [" + (alert.Accept ?? alert.Cancel) + "]");
                    alert.SetResult(alert.Accept != null);
                });
            }
        }

        private static void LoadReferences(Assembly assembly, HashSet<string> loaded)
        {
            foreach (var name in assembly.GetReferencedAssemblies())
            {
                if (loaded.Add(name.Name))
                {
                    LoadReferences(Assembly.Load(name), loaded);
                }
            }
        }

        private class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !MainLooper.IsMainThread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// This stub always reports Light; Xamarin.Forms on Android reports the system's dark
            /// or light setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action)
            {
                MainLooper.Post(action);
            }

            public Ticker CreateTicker()
            {
                // This stub returns null, so there is no ticker to drive animations; Xamarin.Forms
                // on Android returns a working ticker.
                return null;
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                {
                    return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
                }
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                // Every named size is 14 in this stub; Xamarin.Forms on Android returns different
                // sizes for Micro, Small, Medium, Large and the others.
                return 14;
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                return new System.Net.Http.HttpClient().GetStreamAsync(uri);
            }

            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                return new IsolatedStorage();
            }

            public void OpenUriAction(Uri uri)
            {
                // This stub only prints the URI; Xamarin.Forms on Android starts an activity to
                // open it.
                Screen.Write("[open] " + uri);
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Task.Delay(interval).ContinueWith(t => MainLooper.Post(() =>
                {
                    if (callback())
                    {
                        StartTimer(interval, callback);
                    }
                }));
            }

            public void QuitApplication()
            {
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // Every view measures a fixed 100 by 20 in this stub; Xamarin.Forms on Android
                // measures the native view against the constraints.
                return new SizeRequest(new Size(100, 20));
            }
        }

        /// <summary>The app's store for cached files, a folder in the app's local folder.</summary>
        private class IsolatedStorage : IIsolatedStorageFile
        {
            private static string Full(string path) => Path.Combine(Context.FilesDir, "IsolatedStorage", path);

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path)
            {
                return Task.FromResult(Directory.Exists(Full(path)));
            }

            public Task<bool> GetFileExistsAsync(string path)
            {
                return Task.FromResult(File.Exists(Full(path)));
            }

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
            {
                return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            {
                return Task.FromResult<Stream>(File.Open(Full(path), mode, access));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                return Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
            }
        }

        private class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }

        /// <summary>Keeps Application.Properties in a file in the app's local folder.</summary>
        private class PropertiesDeserializer : IDeserializer
        {
            private static string FilePath => Path.Combine(Context.FilesDir, "PropertyStore.forms");

            private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                if (!File.Exists(FilePath))
                {
                    return Task.FromResult<IDictionary<string, object>>(null);
                }
                using (var stream = File.OpenRead(FilePath))
                {
                    return Task.FromResult((IDictionary<string, object>)Serializer.ReadObject(stream));
                }
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                Directory.CreateDirectory(Context.FilesDir);
                using (var stream = File.Create(FilePath))
                {
                    Serializer.WriteObject(stream, new Dictionary<string, object>(properties));
                }
                return Task.CompletedTask;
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

    internal interface IElementRenderer
    {
        void SetElement(VisualElement element);
    }

    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IRegisterable, IElementRenderer
        where TView : Xamarin.Forms.View
        where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer() : base(Forms.Context)
        {
        }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        public void SetElement(TView element)
        {
            var oldElement = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, element));
        }

        void IElementRenderer.SetElement(VisualElement element)
        {
            SetElement((TView)element);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public class FormsApplicationActivity : global::Android.App.Activity
    {
        /// <summary>Shows the app on the screen.</summary>
        protected void LoadApplication(Application application)
        {
            Screen.Show(application);
        }
    }
}
