// Stand-in for Plugin.DeviceInfo (not served by NuGet): the app's platform, and version and model read from this machine.
using System;
using System.Runtime.InteropServices;

namespace Plugin.DeviceInfo
{
    public enum Platform
    {
        Android
    }

    public class DeviceInfo
    {
        public Platform Platform => Platform.Android;

        public string Version => RuntimeInformation.OSDescription;

        public string Model => Environment.MachineName;
    }

    public static class CrossDeviceInfo
    {
        public static DeviceInfo Current { get; } = new DeviceInfo();
    }
}
