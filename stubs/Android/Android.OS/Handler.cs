// Stand-in for the Android host: Android.OS Handler, Looper, Build, Environment, SystemClock.
using System;
using System.IO;
using Android.Host;

namespace Android.OS
{
    public sealed class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
        public static Looper MyLooper() => UiThread.IsUiThread ? MainLooper : null;
        public static void Prepare() { }
        public static void Loop() { }
        public Java.Lang.Thread Thread => null;
    }

    public class Message : Java.Lang.Object
    {
        public int What;
        public int Arg1;
        public int Arg2;
        public Java.Lang.Object Obj;
        public Bundle Data { get; set; } = new Bundle();
        internal Handler Target;
        public static Message Obtain() => new Message();
        public static Message Obtain(Handler h, int what) => new Message { Target = h, What = what };
        public void SendToTarget() => Target?.SendMessage(this);
    }

    /// <summary>Posts work to the one UI thread: the host's loop runs it when due.</summary>
    public class Handler : Java.Lang.Object
    {
        readonly Action<Message> _handle;
        public Handler() { }
        /// <summary>
        /// The looper is ignored: every post from any handler runs on the one UI thread, whereas
        /// Android queues on the looper given.
        /// </summary>
        public Handler(Looper looper) { }
        public Handler(Action<Message> handler) { _handle = handler; }
        public Handler(Looper looper, Action<Message> handler) { _handle = handler; }

        public virtual void HandleMessage(Message msg) => _handle?.Invoke(msg);
        public bool Post(Action action) { UiThread.Post(action, 0, this); return true; }
        public bool Post(Java.Lang.IRunnable r) { UiThread.Post(r.Run, 0, this); return true; }
        public bool PostDelayed(Action action, long delayMillis) { UiThread.Post(action, delayMillis, this); return true; }
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) { UiThread.Post(r.Run, delayMillis, this); return true; }
        public bool SendMessage(Message msg) { UiThread.Post(() => HandleMessage(msg), 0, this); return true; }
        public bool SendEmptyMessage(int what) => SendMessage(new Message { What = what });
        public bool SendMessageDelayed(Message msg, long delayMillis) { UiThread.Post(() => HandleMessage(msg), delayMillis, this); return true; }
        public Message ObtainMessage() => new Message { Target = this };
        public Message ObtainMessage(int what) => new Message { Target = this, What = what };
        public Message ObtainMessage(int what, Java.Lang.Object obj) => new Message { Target = this, What = what, Obj = obj };
        /// <summary>
        /// Ignores token and drops everything this handler posted; Android does that only for a
        /// null token and otherwise removes just the callbacks and messages whose token or obj is
        /// that object.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) => UiThread.RemoveOwner(this);
        public void RemoveCallbacks(Action action) => UiThread.RemoveAction(action);
        /// <summary>
        /// Does nothing, so a posted runnable still runs; Android removes its pending posts.
        /// </summary>
        public void RemoveCallbacks(Java.Lang.IRunnable r) { }
        public Looper Looper => Looper.MainLooper;
    }

    public enum BuildVersionCodes
    {
        Base = 1, Cupcake = 3, Donut = 4, Eclair = 5, Froyo = 8, Gingerbread = 9, Honeycomb = 11, IceCreamSandwich = 14,
        JellyBean = 16, JellyBeanMr1 = 17, JellyBeanMr2 = 18, Kitkat = 19, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24,
        NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29,
    }

    /// <summary>Fixed stand-in values for the device.</summary>
    public static class Build
    {
        public static string Model => "Host";
        public static string Brand => "Host";
        public static string Manufacturer => "Host";
        public static string Device => "host";
        public static string Product => "host";
        public static string Serial => "HOST0000";
        public static string Id => "HOST";
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.M;
            public static string Release => "6.0";
            public static int Sdk => 23;
        }
    }

    public static class Environment
    {
        public const string MediaMounted = "mounted";
        public const string MediaMountedReadOnly = "mounted_ro";
        public static string DirectoryPictures => "Pictures";
        public static string DirectoryDownloads => "Download";
        public static string DirectoryDcim => "DCIM";
        public static string DirectoryDocuments => "Documents";
        public static string ExternalStorageState => MediaMounted;
        public static Java.IO.File ExternalStorageDirectory { get { Directory.CreateDirectory(HostPaths.ExternalDir); return new Java.IO.File(HostPaths.ExternalDir); } }
        public static Java.IO.File DataDirectory => new Java.IO.File(HostPaths.DataDir);
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var p = Path.Combine(HostPaths.ExternalDir, type);
            Directory.CreateDirectory(p);
            return new Java.IO.File(p);
        }
    }

    public static class SystemClock
    {
        public static long ElapsedRealtime() => System.Environment.TickCount & int.MaxValue;
        public static long UptimeMillis() => System.Environment.TickCount & int.MaxValue;
        public static bool SetCurrentTimeMillis(long millis) => false;
        public static void Sleep(long ms) => System.Threading.Thread.Sleep((int)ms);
    }

    public static class Process
    {
        public static int MyPid() => System.Diagnostics.Process.GetCurrentProcess().Id;
        /// <summary>
        /// Ignores pid and ends the whole host with exit code 0; Android kills the given process.
        /// </summary>
        public static void KillProcess(int pid) => Host.Host.Exit(0);
    }

    public class StrictMode
    {
        public class ThreadPolicy : Java.Lang.Object
        {
            public class Builder : Java.Lang.Object
            {
                public Builder PermitAll() => this;
                public ThreadPolicy Build() => new ThreadPolicy();
            }
        }
        public static void SetThreadPolicy(ThreadPolicy policy) { }
    }
}
