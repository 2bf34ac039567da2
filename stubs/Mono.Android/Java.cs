// Stand-in for Xamarin.Android's Mono.Android: the Java.Lang, Java.IO and Java.Util.Zip types BrisaTec calls.
// Java streams are handed on to System.IO, zips to System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

namespace Java.Lang
{
    /// <summary>Base of every Java-side object; also what View.Tag holds (a string, an int or an object).</summary>
    public class Object : IDisposable
    {
        internal object Value;

        public Object() { Value = this; }
        Object(object value) { Value = value; }

        public static implicit operator Object(string value) => value == null ? null : new Object(value);
        public static implicit operator Object(int value) => new Object(value);
        public static explicit operator string(Object value) => value?.Value as string;
        public static explicit operator int(Object value) => (int)value.Value;

        public override string ToString() => ReferenceEquals(Value, this) ? base.ToString() : Value?.ToString();
        public virtual void Dispose() { }
    }
}

namespace Java.IO
{
    public class File
    {
        readonly string path;
        public File(string path) { this.path = path; }
        public string Path => path;
        public string AbsolutePath => System.IO.Path.GetFullPath(path);
        /// <summary>
        /// An existing path that is a file gives 0 here, whereas Java reports the free space of the
        /// partition holding that file.
        /// </summary>
        public long UsableSpace => Directory.Exists(path) ? new DriveInfo(System.IO.Path.GetFullPath(path)).AvailableFreeSpace : 0;
    }

    public class FileInputStream : IDisposable
    {
        readonly FileStream stream;
        public FileInputStream(string name) { stream = new FileStream(name, FileMode.Open, FileAccess.Read); }

        /// <summary>Reads into the buffer; -1 at the end, as Java does.</summary>
        public int Read(byte[] buffer)
        {
            int n = stream.Read(buffer, 0, buffer.Length);
            // A zero-length buffer gives -1 here, where Java returns 0.
            return n == 0 ? -1 : n;
        }

        public void Close() => stream.Dispose();
        public void Dispose() => Close();
    }
}

namespace Java.Util.Zip
{
    public class ZipEntry
    {
        public ZipEntry(string name) { Name = name; }
        public string Name { get; }
    }

    public class ZipOutputStream : IDisposable
    {
        readonly ZipArchive archive;
        Stream entry;

        public ZipOutputStream(Stream output) { archive = new ZipArchive(output, ZipArchiveMode.Create, true); }

        public void PutNextEntry(ZipEntry e)
        {
            CloseEntry();
            entry = archive.CreateEntry(e.Name.Replace('\\', '/')).Open();
        }

        public void Write(byte[] buffer, int offset, int count) => entry.Write(buffer, offset, count);

        public void CloseEntry()
        {
            entry?.Dispose();
            entry = null;
        }

        public void Close()
        {
            CloseEntry();
            archive.Dispose();
        }

        public void Dispose() => Close();
    }
}
