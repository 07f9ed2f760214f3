// Stand-in for the Android host: Android.Content.PM (the package manager answers for this app only).
using System;
using System.Reflection;
using Android.Host;

namespace Android.Content.PM
{
    /// <summary>
    /// Any package name is answered with this app's version, and every feature is reported present,
    /// where Android answers from installed packages and the device's hardware.
    /// </summary>
    public enum Permission { Granted = 0, Denied = -1 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorLandscape = 6, SensorPortrait = 7, FullSensor = 10, Locked = 14 }

    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024, KeyboardHidden = 32, Keyboard = 16, Locale = 4, LayoutDirection = 8192, UiMode = 512 }

    [Flags]
    public enum PackageInfoFlags { Activities = 1, MetaData = 128, Signatures = 64, Permissions = 4096 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName;
        public string VersionName;
        public int VersionCode;
        public long LongVersionCode => VersionCode;
        public long FirstInstallTime;
        public long LastUpdateTime;
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName;
        public string DataDir;
        public Android.OS.Bundle MetaData = new Android.OS.Bundle();
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();
        public const string FeatureCamera = "android.hardware.camera";
        public const string FeatureLocation = "android.hardware.location";

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        /// <summary>This app's version: the app assembly's version (name "major.minor.build", code the revision or build).</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // The package name is not checked, so no NameNotFoundException is thrown, unlike
            // Android for a package that is not installed.
            var v = HostResources.AppAssembly?.GetName().Version ?? new Version(1, 0);
            var info = HostResources.AppAssembly?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
            if (info != null && info.IndexOf('+') > 0) info = info.Substring(0, info.IndexOf('+'));
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = info ?? (v.Major + "." + v.Minor + (v.Build >= 0 ? "." + v.Build : "")),
                VersionCode = v.Revision > 0 ? v.Revision : Math.Max(1, v.Build),
            };
        }
        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);
        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags) => new ApplicationInfo { PackageName = packageName, DataDir = HostPaths.DataDir };
        public bool HasSystemFeature(string name) => true;
        public Intent GetLaunchIntentForPackage(string packageName) => null;
        public System.Collections.Generic.IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) => new System.Collections.Generic.List<ResolveInfo>();
    }

    public class ResolveInfo : Java.Lang.Object { }
}
