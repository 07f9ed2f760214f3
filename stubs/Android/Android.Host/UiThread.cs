// Stand-in for the Android host: the one UI thread (the driver's loop) and its queue of posted work.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.Host
{
    public static class UiThread
    {
        sealed class Item { public Action Action; public long Due; public long Seq; public object Owner; }

        static readonly object Gate = new object();
        static readonly List<Item> Items = new List<Item>();
        static readonly AutoResetEvent Signal = new AutoResetEvent(false);
        static long _seq;
        static Thread _thread;

        /// <summary>Errors thrown by UI work, reported with the next screen.</summary>
        internal static readonly List<string> Errors = new List<string>();

        static long Now => System.Diagnostics.Stopwatch.GetTimestamp() * 1000 / System.Diagnostics.Stopwatch.Frequency;

        public static bool IsUiThread => Thread.CurrentThread == _thread;

        /// <summary>Makes the calling thread the UI thread (with a SynchronizationContext that posts to the queue).</summary>
        public static void Attach()
        {
            _thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
        }

        public static void Post(Action action, long delayMillis = 0, object owner = null)
        {
            lock (Gate) Items.Add(new Item { Action = action, Due = Now + Math.Max(0, delayMillis), Seq = _seq++, Owner = owner });
            Signal.Set();
        }

        /// <summary>Runs the action now when on the UI thread, else queues it (Activity.RunOnUiThread).</summary>
        public static void Run(Action action)
        {
            if (IsUiThread) action(); else Post(action);
        }

        static int _work;

        /// <summary>Host work in flight off the UI thread (a filter running) that will post its result; the
        /// loop waits for it before the screen is printed.</summary>
        internal static void BeginWork() { lock (Gate) _work++; }
        internal static void EndWork() { lock (Gate) _work--; Signal.Set(); }

        /// <summary>Drains the queue, also waiting (up to the limit) for host work in flight to post its result.</summary>
        public static void Settle(TimeSpan limit)
        {
            var end = Now + (long)limit.TotalMilliseconds;
            while (true)
            {
                Drain();
                int work;
                lock (Gate) work = _work;
                if (work <= 0 || Now >= end) break;
                Signal.WaitOne(50);
            }
        }

        /// <summary>Forgets all queued work (Host.Stop).</summary>
        internal static void Clear() { lock (Gate) { Items.Clear(); _work = 0; } lock (Errors) Errors.Clear(); }

        internal static void RemoveOwner(object owner) { lock (Gate) Items.RemoveAll(i => i.Owner == owner); }
        internal static void RemoveAction(Action action) { lock (Gate) Items.RemoveAll(i => i.Action == action); }

        static Item Next(long now)
        {
            lock (Gate)
            {
                Item best = null;
                foreach (var i in Items)
                    if (i.Due <= now && (best == null || i.Due < best.Due || (i.Due == best.Due && i.Seq < best.Seq))) best = i;
                if (best != null) Items.Remove(best);
                return best;
            }
        }

        /// <summary>Runs every queued item that is due, including those the items post.</summary>
        public static void Drain()
        {
            // Work that keeps posting itself for now would never let the loop rest; the drain stops after a
            // bounded number of items and the rest runs on the next turn.
            Item item;
            int n = 0;
            while (n++ < 100000 && (item = Next(Now)) != null) Execute(item.Action);
        }

        internal static void Execute(Action action)
        {
            try { action(); }
            catch (HostExitException) { throw; }
            catch (Exception e)
            {
                lock (Errors) Errors.Add(e.GetType().FullName + ": " + e.Message);
                Android.Util.Log.Write("AndroidRuntime", "FATAL EXCEPTION on the UI thread: " + e);
            }
        }

        /// <summary>Runs the loop for the given time: queued work runs as it comes due.</summary>
        public static void RunFor(TimeSpan time)
        {
            var end = Now + (long)time.TotalMilliseconds;
            while (true)
            {
                Drain();
                var now = Now;
                if (now >= end || Host.ExitCode != null) break;
                long wake = end;
                lock (Gate) foreach (var i in Items) if (i.Due < wake) wake = i.Due;
                var ms = Math.Max(0, wake - now);
                if (ms > 0) Signal.WaitOne((int)Math.Min(ms, int.MaxValue));
            }
        }

        sealed class UiSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => UiThread.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsUiThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    UiThread.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>Where the app's data lies: HOME (the data folder the start command sets).</summary>
    public static class HostPaths
    {
        public static string DataDir
        {
            get
            {
                var d = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (string.IsNullOrEmpty(d)) d = Environment.CurrentDirectory;
                System.IO.Directory.CreateDirectory(d);
                return d;
            }
        }
        public static string ExternalDir => System.IO.Path.Combine(DataDir, "sdcard");
    }
}
