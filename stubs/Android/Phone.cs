// Stand-in for the Android device itself: the activity stack, the main looper (one UI thread),
// the online switch, and what leaves the app (dialogs, toasts, intents for other apps).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using Activity = Android.App.Activity;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;

namespace Android.StandIn
{
    /// <summary>Android's main looper: one thread, one queue, a SynchronizationContext on it.</summary>
    public sealed class Looper : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new();
        int pending, operations, requests;
        public Thread Thread { get; }

        public Looper()
        {
            Thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            Thread.Start();
            // Requests in flight count as work, so WaitIdle waits for the server's answer.
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(l =>
            {
                if (l.Name == "HttpHandlerDiagnosticListener")
                    l.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key.EndsWith("HttpRequestOut.Start")) Interlocked.Increment(ref requests);
                        if (e.Key.EndsWith("HttpRequestOut.Stop")) Interlocked.Decrement(ref requests);
                    }), (name, _, _) => name.StartsWith("System.Net.Http.HttpRequestOut"));
            }));
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                try { callback(state); }
                catch (Exception e) { Phone.Crashes.Add(e); Console.Error.WriteLine("CRASH: " + e); }
                finally { Interlocked.Decrement(ref pending); }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref pending);
            queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the action on the UI thread and waits for it; its exception is rethrown.</summary>
        public void Invoke(Action action)
        {
            if (Thread.CurrentThread == Thread) { action(); return; }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(_ => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } }, null);
            done.Wait();
            if (error != null) throw new TargetInvocationException(error.Message, error);
        }

        /// <summary>Waits until the queue, the async operations and the requests have been quiet for a while.</summary>
        public bool WaitIdle(int timeoutMs = 10000)
        {
            var watch = Stopwatch.StartNew();
            var quiet = 0;
            while (watch.ElapsedMilliseconds < timeoutMs)
            {
                quiet = pending == 0 && operations == 0 && requests == 0 ? quiet + 1 : 0;
                if (quiet >= 5) return true;
                Thread.Sleep(15);
            }
            return false;
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) { this.next = next; }
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }

    /// <summary>A dialog on screen: an AlertDialog, or a dialog fragment's view.</summary>
    public class DialogRecord
    {
        public string Title, Message;
        public Views.View Content;
        public List<(string Which, string Label, Action Press)> Buttons = new();
        public Action OnDismiss;
    }

    /// <summary>Where a result for StartActivityForResult goes back to.</summary>
    public record PendingResult(object Target, int RequestCode);

    public static class Phone
    {
        public static Looper Looper { get; private set; }
        public static bool Online { get; set; } = true;
        public static string BaseDir => AppContext.BaseDirectory;
        public static string DataDir { get; private set; }
        public static Application App { get; private set; }
        public static Assembly AppAssembly { get; private set; }
        public static ResourceTable Res { get; private set; }
        public static readonly List<Activity> Activities = new();
        public static readonly List<DialogRecord> Dialogs = new();
        public static readonly List<string> Toasts = new();
        public static readonly List<Intent> Intents = new();
        /// <summary>Activities started and finished, in order.</summary>
        public static readonly List<string> History = new();
        /// <summary>Exceptions that reached the looper; on Android each would end the app.</summary>
        public static readonly List<Exception> Crashes = new();
        public static PendingResult Pending { get; set; }
        public static Activity Top => Activities.LastOrDefault();

        /// <summary>Starts the app as Android does: the Application first, then the launcher activity.</summary>
        public static void Start(Assembly app, string dataDir)
        {
            Looper ??= new Looper();
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Path.Combine(DataDir, "Documents"));
            Environment.SetEnvironmentVariable("HOME", DataDir);
            AppAssembly = app;
            Res = new ResourceTable(app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("String") != null), BaseDir);
            Online = true;
            Activities.Clear(); Dialogs.Clear(); Toasts.Clear(); Intents.Clear(); History.Clear(); Crashes.Clear(); Pending = null;
            var appType = app.GetTypes().First(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Looper.Invoke(() =>
            {
                App = (Application)Activator.CreateInstance(appType, IntPtr.Zero, Runtime.JniHandleOwnership.DoNotTransfer);
                App.OnCreate();
                StartActivity(new Intent(App, launcher), null, -1);
            });
        }

        /// <summary>Ends every activity, as when the process is killed.</summary>
        public static void Stop()
        {
            Looper?.WaitIdle();
            Looper?.Invoke(() =>
            {
                foreach (var a in Activities.AsEnumerable().Reverse().ToList()) { a.PerformPause(); a.PerformStop(); a.PerformDestroy(); }
                Activities.Clear();
            });
        }

        /// <summary>An intent with a class starts that activity; any other goes to another app and is recorded.</summary>
        public static void StartActivity(Intent intent, object resultTarget, int requestCode)
        {
            if (intent.Component == null)
            {
                Intents.Add(intent);
                if (requestCode >= 0) Pending = new PendingResult(resultTarget, requestCode);
                return;
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            History.Add("started " + intent.Component.Name);
            var below = Top;
            below?.PerformPause();
            Activities.Add(activity);
            activity.PerformCreate();
            activity.PerformStart();
            activity.PerformResume();
            below?.PerformStop();
        }

        internal static void Finish(Activity activity)
        {
            if (!Activities.Contains(activity)) return;
            History.Add("finished " + activity.GetType().Name);
            var top = activity == Top;
            activity.PerformPause();
            Activities.Remove(activity);
            if (top) { Top?.PerformStart(); Top?.PerformResume(); }
            activity.PerformStop();
            activity.PerformDestroy();
        }

        /// <summary>Hands the other app's answer back to whoever asked for it.</summary>
        public static void DeliverResult(Result result, Intent data)
        {
            var pending = Pending;
            Pending = null;
            if (pending?.Target is FragmentBase f) f.OnActivityResult(pending.RequestCode, result, data);
            else (pending?.Target as Activity)?.OnActivityResult(pending.RequestCode, result, data);
        }
    }
}
