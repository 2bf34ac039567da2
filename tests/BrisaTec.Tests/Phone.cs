using System;
using System.IO;
using Device;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrisaTec.Tests
{
    /// <summary>A phone with a fresh storage folder and the app started on it, driven as the launcher drives it.</summary>
    public class Phone : IDisposable
    {
        public readonly string Sdcard = Path.Combine(Path.GetTempPath(), "brisatec-" + Guid.NewGuid().ToString("N"));
        public readonly Driver Driver = new Driver();
        public string Started;

        public Phone(bool mounted = true)
        {
            if (mounted)
                Directory.CreateDirectory(Sdcard);
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Sdcard);
            if (Directory.Exists("/data/data/net.alletix.BrisaTec"))
                Directory.Delete("/data/data/net.alletix.BrisaTec", true);
            System.IO.File.Delete(Android.Runtime.Host.PackagesFile);
            Started = Driver.Start();
        }

        public string Run(params string[] commands)
        {
            string output = "";
            foreach (var command in commands)
                output += Driver.Run(command) + "\n";
            return output;
        }

        public string Screen() => Driver.Screen();

        public string File(string relative) => Path.Combine(Sdcard, relative);

        public void Dispose()
        {
            if (Directory.Exists(Sdcard))
                Directory.Delete(Sdcard, true);
        }
    }
}
