// Stands in for Xamarin.Essentials' DeviceInfo and DevicePlatform: the phone runs Android, its
// operating system version is the one this process runs on.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Platform is always Android, unlike Essentials, which reports the device's own platform;
    /// Version is the host process's Environment.OSVersion.
    /// </summary>
    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static Version Version => Environment.OSVersion.Version;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string devicePlatform;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        private DevicePlatform(string devicePlatform)
        {
            this.devicePlatform = devicePlatform;
        }

        public bool Equals(DevicePlatform other) => devicePlatform == other.devicePlatform;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => devicePlatform == null ? 0 : devicePlatform.GetHashCode();

        public override string ToString() => devicePlatform ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }
}
