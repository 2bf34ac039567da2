// Stand-in for Xamarin.Android's Mono.Android: Android.Content, Android.Content.PM, Android.Content.Res, Android.Net, Android.OS.
// Preferences live in the app's data folder (shared_prefs/NAME.xml), assets in the app's output folder Assets/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    public abstract class Context
    {
        public const string LayoutInflaterService = "layout_inflater";

        public AssetManager Assets { get; } = new AssetManager();
        public PackageManager PackageManager { get; } = new PackageManager();
        public string PackageName => Host.PackageName;

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);

        /// <summary>
        /// Any service name other than layout_inflater gives null in this stub, unlike Android,
        /// which also returns system services such as the window or clipboard manager. Each call
        /// also builds a new inflater.
        /// </summary>
        public object GetSystemService(string name) => name == LayoutInflaterService ? new LayoutInflater(this) : null;

        public virtual void StartActivity(Intent intent) => Host.Launch(Host.Top, intent, -1);
    }

    public class Intent
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraText = "android.intent.extra.TEXT";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();
        internal Type Component;
        internal Intent Chooser;
        internal string Title;

        public Intent() { }
        public Intent(Context context, Type type) { Component = type; }
        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; set; }
        public string Type { get; set; }
        public Android.Net.Uri Data { get; set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title) => new Intent { Chooser = target, Title = title };

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);

        Intent Put(string name, object value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out var v) ? v as string : null;
        public string[] GetStringArrayExtra(string name) => extras.TryGetValue(name, out var v) ? v as string[] : null;
        public int GetIntExtra(string name, int defaultValue) => extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue;
    }

    public interface ISharedPreferences : IDisposable
    {
        IDictionary<string, object> All { get; }
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor Clear();
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    /// <summary>Preferences kept as Android keeps them: /data/data/PACKAGE/shared_prefs/NAME.xml.</summary>
    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string file;
        Dictionary<string, object> pending;

        public SharedPreferences(string name) { file = Host.DataFolder + "/shared_prefs/" + name + ".xml"; }

        /// <summary>
        /// Only string entries are read back here; Android's All also returns int, long, float,
        /// boolean and string-set values.
        /// </summary>
        public IDictionary<string, object> All => File.Exists(file)
            ? XDocument.Load(file).Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => (object)e.Value)
            : new Dictionary<string, object>();

        public ISharedPreferencesEditor Edit()
        {
            pending = new Dictionary<string, object>(All);
            return this;
        }

        public ISharedPreferencesEditor Clear()
        {
            // This empties whatever PutString already staged in this edit, unlike Android, which
            // applies a clear before all puts of the edit whatever order they were called in.
            pending.Clear();
            return this;
        }

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            pending[key] = value;
            return this;
        }

        /// <summary>
        /// Always returns true here, and a write failure throws instead; Android's Commit returns
        /// false when the write fails.
        /// </summary>
        public bool Commit()
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            new XDocument(new XElement("map", pending.Select(p => new XElement("string", new XAttribute("name", p.Key), p.Value)))).Save(file);
            return true;
        }

        public void Dispose() { }
    }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        public Stream Open(string fileName) => File.OpenRead(System.IO.Path.Combine(Host.AppFolder, "Assets", fileName));
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }

    [Flags]
    public enum ApplicationInfoFlags { System = 1 }

    public class PackageManager
    {
        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        public PackageInfo GetPackageInfo(string packageName, int flags) =>
            GetInstalledPackages(flags).FirstOrDefault(p => p.PackageName == packageName) ?? throw new NameNotFoundException(packageName);

        /// <summary>
        /// The flags are ignored, and every package except this app reports a fixed version name of
        /// "1.0".
        /// </summary>
        public IList<PackageInfo> GetInstalledPackages(int flags) => Host.Installed().Select(p => new PackageInfo
        {
            PackageName = p[0],
            VersionName = p[0] == Host.PackageName ? Host.VersionName : "1.0",
            ApplicationInfo = new ApplicationInfo { Label = p[1], Flags = p[2] == "system" ? ApplicationInfoFlags.System : 0 }
        }).ToList();

        public Drawable GetApplicationIcon(string packageName) => GetPackageInfo(packageName, 0).ApplicationInfo.LoadIcon(this);
    }

    public class PackageInfo
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public ApplicationInfo ApplicationInfo { get; set; }
    }

    public class ApplicationInfo
    {
        internal string Label;
        public ApplicationInfoFlags Flags { get; set; }
        public string LoadLabel(PackageManager pm) => Label;
        /// <summary>The device draws no icons: each app's icon is a blank 48x48 picture.</summary>
        public Drawable LoadIcon(PackageManager pm) => new BitmapDrawable(Bitmap.CreateBitmap(48, 48, Bitmap.Config.Argb8888));
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public string Scheme => text.Contains(':') ? text.Substring(0, text.IndexOf(':')) : null;
        /// <summary>
        /// A path from a non-file URI comes back percent-encoded from System.Uri, whereas Android
        /// decodes it, and a string with no scheme throws here.
        /// </summary>
        public string Path => Scheme == "file" ? text.Substring("file://".Length) : new System.Uri(text).AbsolutePath;
        public override string ToString() => text;
    }
}

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v : null;
        public bool ContainsKey(string key) => values.ContainsKey(key);
    }

    public class Handler
    {
        public bool Post(Action action)
        {
            Host.Post(action);
            return true;
        }
    }

    public static class Environment
    {
        public const string MediaMounted = "mounted";
        public const string MediaRemoved = "removed";

        static string Sdcard => System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE") is string s && s.Length > 0 ? s : "/sdcard";

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Sdcard);

        public static string ExternalStorageState => Directory.Exists(Sdcard) ? MediaMounted : MediaRemoved;
    }
}

namespace Android.Provider
{
    /// <summary>Named by the app's usings only.</summary>
    public static class MediaStore { }
}

namespace Android.Util
{
    /// <summary>Named by the app's usings only.</summary>
    public static class Log { }
}

namespace Android.Media
{
    /// <summary>Named by the app's usings only.</summary>
    public class MediaScannerConnection { }
}
