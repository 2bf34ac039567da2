// Stand-in for Xamarin.Android's Mono.Android: the host's part of Android (the device and its one UI thread).
// It holds the activity stack, the UI queue, the open dialog, the waiting chooser and the lines a person would see
// (toasts, pages opened); the launcher (stubs/Device) and the tests drive the app through it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using Android.App;
using Android.Content;

namespace Android.Runtime
{
    public static class Host
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static Thread uiThread;
        static int busy, pendingAsync;

        public static Assembly App { get; private set; }
        public static string AppFolder { get; private set; }
        public static string PackageName { get; private set; }
        public static string VersionName { get; private set; }
        public static string DataFolder => "/data/data/" + PackageName;
        public static readonly List<Activity> Stack = new List<Activity>();
        public static readonly List<string> Lines = new List<string>();
        public static Dialog OpenDialog;
        public static readonly List<ProgressDialog> Progress = new List<ProgressDialog>();
        /// <summary>The system picker an app opened (ACTION_GET_CONTENT), waiting for the person's answer.</summary>
        public static PendingResult Chooser;

        public class PendingResult
        {
            public object Requester;
            public int RequestCode;
            public Intent Intent;
        }

        public static bool Ended => App != null && Stack.Count == 0;

        /// <summary>Loads the app (its manifest, data folder, resources) and starts its MainLauncher activity.</summary>
        public static void Start(Assembly app)
        {
            App = app;
            AppFolder = Path.GetDirectoryName(app.Location);
            var manifest = new XmlDocument();
            manifest.Load(Path.Combine(AppFolder, "Properties", "AndroidManifest.xml"));
            PackageName = manifest.DocumentElement.GetAttribute("package");
            VersionName = manifest.DocumentElement.GetAttribute("versionName", "http://schemas.android.com/apk/res/android");
            Directory.CreateDirectory(DataFolder + "/files");
            Directory.CreateDirectory(DataFolder + "/shared_prefs");
            Stack.Clear();
            Lines.Clear();
            OpenDialog = null;
            Progress.Clear();
            Chooser = null;
            if (uiThread == null)
            {
                uiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
                uiThread.Start();
            }
            Invoke(() =>
            {
                ResourceIdManager.UpdateIdValues();
                var main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                Launch(null, new Intent(Application.Context, main), -1);
            });
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { Say("crash: " + e); }
                finally { Interlocked.Decrement(ref busy); }
            }
        }

        public static bool IsUiThread => Thread.CurrentThread == uiThread;

        public static void Post(Action action)
        {
            Interlocked.Increment(ref busy);
            queue.Add(action);
        }

        /// <summary>Runs the action on the UI thread and waits until the app is idle again.</summary>
        public static void Invoke(Action action)
        {
            Exception error = null;
            Post(() => { try { action(); } catch (Exception e) { error = e; } });
            WaitIdle();
            if (error != null)
                throw new InvalidOperationException(error.Message, error);
        }

        /// <summary>Waits until the UI queue is empty, no async work of the UI is pending and no progress dialog shows.</summary>
        public static void WaitIdle(int timeoutMs = 60000)
        {
            var until = DateTime.Now.AddMilliseconds(timeoutMs);
            int quiet = 0;
            while (DateTime.Now < until)
            {
                bool idle;
                lock (Progress)
                    idle = busy == 0 && pendingAsync == 0 && Progress.Count == 0;
                quiet = idle ? quiet + 1 : 0;
                if (quiet >= 3)
                    return;
                Thread.Sleep(20);
            }
        }

        public static void Say(string line)
        {
            lock (Lines)
                Lines.Add(line);
        }

        public static string[] TakeLines()
        {
            lock (Lines)
            {
                var lines = Lines.ToArray();
                Lines.Clear();
                return lines;
            }
        }

        public static Activity Top => Stack.Count > 0 ? Stack[Stack.Count - 1] : null;

        /// <summary>Starts the activity an intent names (or, for a chooser, waits for the person to pick).</summary>
        internal static void Launch(object requester, Intent intent, int requestCode)
        {
            // Implicit intents are not resolved against installed apps as Android resolves them. A
            // chooser intent waits for AnswerChooser, a view intent with data only prints a
            // browser line, and any other intent without a component only prints its text extra as
            // a share.
            if (intent.Chooser != null)
            {
                Chooser = new PendingResult { Requester = requester, RequestCode = requestCode, Intent = intent.Chooser };
                Say("chooser: " + intent.Title);
                return;
            }
            if (intent.Action == Intent.ActionView && intent.Data != null)
            {
                Say("browser: " + intent.Data);
                return;
            }
            if (intent.Component == null)
            {
                Say("share: " + intent.GetStringExtra(Intent.ExtraText));
                return;
            }
            // The activity type is instantiated directly, with no check that the manifest declares
            // it, where Android would throw ActivityNotFoundException.
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activity.Caller = requestCode >= 0 ? new PendingResult { Requester = requester, RequestCode = requestCode } : null;
            Stack.Add(activity);
            activity.Create();
        }

        /// <summary>Removes a finished activity and hands its result to the activity or fragment that asked.</summary>
        internal static void Finished(Activity activity)
        {
            bool wasTop = activity == Top;
            if (!Stack.Remove(activity))
                return;
            activity.Destroy();
            if (Stack.Count == 0)
            {
                Say("app ended");
                return;
            }
            if (wasTop)
                Top.Restart();
            if (activity.Caller != null)
                Deliver(activity.Caller, activity.ResultCode, activity.ResultData);
        }

        /// <summary>The person answers the waiting chooser: a picked file comes back as a file:// Uri.</summary>
        public static void AnswerChooser(string file)
        {
            var pending = Chooser;
            Chooser = null;
            if (pending == null)
                throw new InvalidOperationException("no chooser is waiting");
            Top?.Restart();
            if (file == null)
                Deliver(pending, Result.Canceled, null);
            else
                Deliver(pending, Result.Ok, new Intent { Data = Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(file))) });
        }

        static void Deliver(PendingResult pending, Result result, Intent data)
        {
            if (pending.Requester is Fragment fragment)
                fragment.OnActivityResult(pending.RequestCode, result, data);
            else
                ((Activity)pending.Requester).DeliverResult(pending.RequestCode, result, data);
        }

        internal static void Shown(ProgressDialog dialog, bool showing)
        {
            lock (Progress)
            {
                Progress.Remove(dialog);
                if (showing)
                    Progress.Add(dialog);
            }
        }

        /// <summary>The installed apps: the app itself and those the launcher's install command put on the device.</summary>
        public static string PackagesFile = "/data/system/packages.list";

        public static List<string[]> Installed()
        {
            var list = new List<string[]> { new[] { PackageName, ApplicationLabel(), "user" } };
            if (File.Exists(PackagesFile))
                list.AddRange(File.ReadAllLines(PackagesFile).Select(l => l.Split('\t')).Where(p => p.Length == 3));
            return list;
        }

        public static void Install(string package, string label, bool system)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PackagesFile));
            var lines = Installed().Skip(1).Where(p => p[0] != package).Select(p => string.Join("\t", p)).ToList();
            lines.Add(package + "\t" + label + "\t" + (system ? "system" : "user"));
            File.WriteAllLines(PackagesFile, lines);
        }

        static string ApplicationLabel()
        {
            var main = App?.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            return main?.GetCustomAttribute<ActivityAttribute>().Label ?? PackageName;
        }

        /// <summary>The app's Resource class (the one with UpdateIdValues), whose nested classes name ids and layouts.</summary>
        public static Type ResourceClass => App?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetMethod("UpdateIdValues") != null);

        public static int ResourceValue(string kind, string name)
        {
            var field = ResourceClass?.GetNestedType(kind)?.GetField(name);
            return field == null ? 0 : (int)field.GetValue(null);
        }

        public static string ResourceName(string kind, int value)
        {
            var fields = ResourceClass?.GetNestedType(kind)?.GetFields() ?? new FieldInfo[0];
            return fields.FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == value)?.Name;
        }

        class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Host.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Host.Invoke(() => d(state));
            public override void OperationStarted() => Interlocked.Increment(ref pendingAsync);
            public override void OperationCompleted() => Interlocked.Decrement(ref pendingAsync);
        }
    }

    public static class ResourceIdManager
    {
        static bool done;

        public static void UpdateIdValues()
        {
            if (done || Host.ResourceClass == null)
                return;
            done = true;
            Host.ResourceClass.GetMethod("UpdateIdValues").Invoke(null, null);
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class GeneratedEnumAttribute : Attribute { }
}
