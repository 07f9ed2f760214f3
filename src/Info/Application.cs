using Android.Content.PM;

namespace IXRIVAN.Info
{
    /// <summary>
    /// نسخه برنامه از اطلاعات بسته
    /// </summary>
    public static class Application
    {
        static PackageInfo Package
        {
            get
            {
                var context = Android.App.Application.Context;
                return context.PackageManager.GetPackageInfo(context.PackageName, 0);
            }
        }

        public static string VersionName => Package.VersionName;

        public static int AppVersion => Package.VersionCode;
    }
}
