using System;
using Android.Content;

namespace IXRIVAN.Info
{
    /// <summary>
    /// اندازه صفحه نمایش دستگاه به پیکسل
    /// </summary>
    public static class Screen
    {
        public static int Width { get; private set; }
        public static int Height { get; private set; }

        /// <summary>
        /// ضلع کوچکتر صفحه، مثلا 720
        /// </summary>
        public static int minOf_W_H => Math.Min(Width, Height);

        public static void GetResolution(Context context)
        {
            var metrics = context.Resources.DisplayMetrics;
            Width = metrics.WidthPixels;
            Height = metrics.HeightPixels;
        }
    }
}
