// Stand-in for the Android host: Android.Util.Log writes to the file log.txt in the data folder.
using System;
using System.IO;

namespace Android.Util
{
    public static class Log
    {
        static readonly object Gate = new object();

        internal static void Write(string tag, string message)
        {
            lock (Gate)
            {
                try
                {
                    var dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    File.AppendAllText(Path.Combine(dir, "log.txt"), DateTime.Now.ToString("s") + " " + tag + ": " + message + Environment.NewLine);
                }
                catch (IOException) { }
            }
        }

        /// <summary>
        /// All four levels write alike, without the level, and return 0; Android returns the number
        /// of bytes written.
        /// </summary>
        public static int Debug(string tag, string msg) { Write(tag, msg); return 0; }
        public static int Info(string tag, string msg) { Write(tag, msg); return 0; }
        public static int Error(string tag, string msg) { Write(tag, msg); return 0; }
        public static int Warn(string tag, string msg) { Write(tag, msg); return 0; }
    }
}
