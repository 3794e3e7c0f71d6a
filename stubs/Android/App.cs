// Stand-in for Android's application framework (Android.Content, Android.OS, Android.App, Android.Net).
using System;
using System.IO;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        /// <summary>The device's storage for this app: DEVICE_DATA_DIR, else a folder in the temp path.</summary>
        public static string FilesDir => Environment.GetEnvironmentVariable("DEVICE_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "device-data");
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }
}

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        /// <summary>What Android does for a launcher activity: creates it on the main thread and calls OnCreate.</summary>
        public static void Launch<T>() where T : Activity, new()
        {
            Xamarin.Forms.Platform.Android.MainLooper.Run(() => new T().OnCreate(null));
            Xamarin.Forms.Platform.Android.Screen.ReadCommands();
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string text)
        {
            return new Uri(text);
        }

        public override string ToString()
        {
            return text;
        }
    }
}
