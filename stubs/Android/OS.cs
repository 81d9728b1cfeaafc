// Stand-in for Android.OS on the text-mode device: the main looper and its message queue (user input
// arrives there as messages), Bundle, Build (from the device settings), storage, the process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Android.OS
{
    public enum BuildVersionCodes { Q = 29, R = 30, S = 31, SV2 = 32, Tiramisu = 33, UpsideDownCake = 34 }

    public static class Build
    {
        public static string Model => StandIn.Device.Model;
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)StandIn.Device.Sdk;
        }
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                // a device's storage has its standard Download folder
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(StandIn.Device.StorageRoot, "Download"));
                return new Java.IO.File(StandIn.Device.StorageRoot);
            }
        }
    }

    public static class Process
    {
        public static int MyPid() => System.Diagnostics.Process.GetCurrentProcess().Id;
        /// <summary>
        /// The pid is ignored and the whole host exits with code 0, whereas Android kills only the
        /// process with that id.
        /// </summary>
        public static void KillProcess(int pid) => StandIn.Host.Zakoncz(0);
    }

    public interface IBinder { }

    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Wartosci = new Dictionary<string, object>();
        public Bundle() { }
        public void PutString(string key, string value) => Wartosci[key] = value;
        public void PutInt(string key, int value) => Wartosci[key] = value;
        public void PutBoolean(string key, bool value) => Wartosci[key] = value;
        public void PutDouble(string key, double value) => Wartosci[key] = value;
        public void PutAll(Bundle b) { foreach (var kv in b.Wartosci) Wartosci[kv.Key] = kv.Value; }
        public string GetString(string key) => Wartosci.TryGetValue(key, out var v) ? v as string : null;
        public int GetInt(string key, int defaultValue = 0) => Wartosci.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public bool GetBoolean(string key, bool defaultValue = false) => Wartosci.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;
        public double GetDouble(string key, double defaultValue = 0) => Wartosci.TryGetValue(key, out var v) && v is double d ? d : defaultValue;
        public IList<string> GetStringArrayList(string key) => Wartosci.TryGetValue(key, out var v) ? v as IList<string> : null;
        public Java.Lang.Object Get(string key) => Wartosci.TryGetValue(key, out var v) ? Java.Lang.Object.Box(v) : null;
    }

    public class Message : Java.Lang.Object
    {
        internal Handler target;
        internal Action callback;
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;
        public Handler() : this(Looper.MyLooper()) { }
        public Handler(Looper looper) { this.looper = looper; }
        public Looper Looper => looper;
        public virtual void HandleMessage(Message msg) { }
        public void DispatchMessage(Message msg)
        {
            if (msg.callback != null) msg.callback();
            else HandleMessage(msg);
        }
        /// <summary>
        /// This always returns true and queues even after Quit, whereas Android returns false once
        /// the looper is quitting.
        /// </summary>
        public bool Post(Action action)
        {
            looper.Queue.Enqueue(new Message { target = this, callback = action });
            return true;
        }
    }

    public sealed class MessageQueue : Java.Lang.Object
    {
        readonly LinkedList<Message> kolejka = new LinkedList<Message>();
        readonly object zamek = new object();
        /// <summary>Called on the looper's thread each time the queue has run dry (the host prints the screen then).</summary>
        internal Action Bezczynny;

        internal void Enqueue(Message m)
        {
            lock (zamek) { kolejka.AddLast(m); Monitor.PulseAll(zamek); }
        }

        Message Wez()
        {
            var m = kolejka.First.Value;
            kolejka.RemoveFirst();
            return m;
        }

        // android.os.MessageQueue.next(): the next message, waiting for one (the app's modal dialogs call it by reflection)
        Message Next()
        {
            lock (zamek)
            {
                // a short settle time lets work posted from other threads arrive before the queue counts as idle
                if (kolejka.Count == 0) Monitor.Wait(zamek, 100);
                if (kolejka.Count > 0) return Wez();
            }
            Bezczynny?.Invoke();
            lock (zamek)
            {
                while (kolejka.Count == 0) Monitor.Wait(zamek);
                return Wez();
            }
        }
        internal Message NextMessage() => Next();
    }

    public sealed class Looper : Java.Lang.Object
    {
        [ThreadStatic] static Looper biezacy;
        internal readonly MessageQueue Queue = new MessageQueue();
        bool koniec;
        public Java.Lang.Thread Thread { get; }
        Looper() { Thread = Java.Lang.Thread.CurrentThread(); }

        public static Looper MainLooper { get; private set; }
        /// <summary>
        /// A second call on the same thread keeps the existing looper, where Android throws
        /// RuntimeException.
        /// </summary>
        public static void Prepare() { if (biezacy == null) biezacy = new Looper(); }
        /// <summary>
        /// A repeat call just reassigns MainLooper, where Android throws IllegalStateException.
        /// </summary>
        public static void PrepareMainLooper() { Prepare(); MainLooper = biezacy; }
        public static Looper MyLooper() => biezacy;
        public static MessageQueue MyQueue() => biezacy?.Queue;
        public void Quit() { koniec = true; Queue.Enqueue(new Message { target = new Handler(this), callback = () => { } }); }

        public static void Loop()
        {
            // Without Prepare on this thread l is null and this fails with NullReferenceException,
            // where Android throws RuntimeException.
            var l = biezacy;
            while (!l.koniec)
            {
                var m = l.Queue.NextMessage();
                m.target.DispatchMessage(m);
            }
        }
        internal static bool NaGlownymWatku => biezacy != null && biezacy == MainLooper;
    }

    [Flags]
    public enum FileObserverEvents { Access = 1, Modify = 2, Attrib = 4, CloseWrite = 8, CloseNowrite = 16, Open = 32, MovedFrom = 64, MovedTo = 128, Create = 256, Delete = 512, DeleteSelf = 1024, MoveSelf = 2048, AllEvents = 4095 }

    public abstract class FileObserver : Java.Lang.Object
    {
        /// <summary>
        /// The path and mask are ignored and OnEvent is never called, unlike Android, whose
        /// FileObserver watches the path after StartWatching.
        /// </summary>
        protected FileObserver(string path, FileObserverEvents mask) { }
        protected FileObserver(string path) : this(path, FileObserverEvents.AllEvents) { }
        public abstract void OnEvent(FileObserverEvents e, string path);
    }
}
