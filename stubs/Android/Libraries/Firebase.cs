// Stand-in for the Android host's Firebase binding: crash reports and logs go to the host's log.
using System;

namespace Firebase.Crash
{
    public static class FirebaseCrash
    {
        public static void Report(Exception ex) => Android.Util.Log.Write("FirebaseCrash", "report: " + ex);
        public static void Log(string message) => Android.Util.Log.Write("FirebaseCrash", message);
    }
}
