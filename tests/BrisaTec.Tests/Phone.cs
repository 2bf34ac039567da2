/*
 * Wraps one run of the app for the tests. Each Phone gets its own temporary storage folder, points
 * EXTERNAL_STORAGE at it, clears the app's saved data and installed-package list, and starts the
 * app through Driver. Tests then send text commands with Run, read the current screen with Screen,
 * and create pictures and zip packages on the storage; Dispose removes the storage folder. Because
 * the environment variable, the data folder, the package list and HttpClient.DefaultProxy are
 * process-wide, test parallelization is disabled for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using Device;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrisaTec.Tests
{
    /// <summary>A phone with a fresh storage folder and the app started on it, driven as the launcher drives it.</summary>
    public class Phone : IDisposable
    {
        /// <summary>
        /// A GUID makes the folder unique, so two phones never share storage.
        /// </summary>
        public readonly string Sdcard = Path.Combine(Path.GetTempPath(), "brisatec-" + Guid.NewGuid().ToString("N"));
        public readonly Driver Driver = new Driver();
        /// <summary>
        /// Text returned by the first start; later restarts through Driver.Start do not update it.
        /// </summary>
        public string Started;

        public Phone(bool mounted = true)
        {
            // With mounted false the folder is not created, yet EXTERNAL_STORAGE still points at
            // it.
            if (mounted)
                Directory.CreateDirectory(Sdcard);
            // Set before Start so the app resolves its storage to this folder.
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Sdcard);
            // Clearing the saved data and the package list makes each new phone start as a fresh
            // install; restarting Driver alone keeps both.
            if (Directory.Exists("/data/data/net.alletix.BrisaTec"))
                Directory.Delete("/data/data/net.alletix.BrisaTec", true);
            if (System.IO.File.Exists(Android.Runtime.Host.PackagesFile))
                System.IO.File.Delete(Android.Runtime.Host.PackagesFile);
            Started = Driver.Start();
        }

        public string Run(params string[] commands)
        {
            string output = "";
            // Each command's output is followed by a newline, so the output of several commands
            // can be searched as one string.
            foreach (var command in commands)
                output += Driver.Run(command) + "\n";
            return output;
        }

        public string Screen() => Driver.Screen();

        public string File(string relative) => Path.Combine(Sdcard, relative);

        /// <summary>A picture on the phone's storage, one colour, PNG or JPEG by its name.</summary>
        public string Picture(string relative, int width, int height, uint argb = 0xFFFF0000)
        {
            string path = File(relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using var bitmap = new SkiaSharp.SKBitmap(width, height);
            bitmap.Erase(new SkiaSharp.SKColor(argb));
            using var stream = System.IO.File.Create(path);
            // argb is 0xAARRGGBB, and the default is opaque pure red; a name ending in .png gives
            // PNG, and any other name gives JPEG at quality 95.
            bitmap.Encode(stream, path.EndsWith(".png") ? SkiaSharp.SKEncodedImageFormat.Png : SkiaSharp.SKEncodedImageFormat.Jpeg, 95);
            return path;
        }

        /// <summary>A package on the phone's storage: the folder's files zipped (entry name = relative path, text = content).</summary>
        public string Package(string relative, params (string Entry, string Text)[] entries)
        {
            string path = File(relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using var zip = System.IO.Compression.ZipFile.Open(path, System.IO.Compression.ZipArchiveMode.Create);
            foreach (var (entry, text) in entries)
                using (var writer = new StreamWriter(zip.CreateEntry(entry).Open()))
                    writer.Write(text);
            return path;
        }

        /// <summary>The entries of a zip package.</summary>
        public static string[] Entries(string package)
        {
            using var zip = System.IO.Compression.ZipFile.OpenRead(package);
            return zip.Entries.Select(e => e.FullName).ToArray();
        }

        /// <summary>
        /// Only the storage folder is removed here; the next Phone's constructor clears the app's
        /// data folder.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(Sdcard))
                Directory.Delete(Sdcard, true);
        }
    }
}
