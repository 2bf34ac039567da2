/*
 * Calls BrisaTec.Library helpers directly, using a Phone only for its temporary card and sample
 * pictures. FileHelper is checked for unpacking a package into a folder of the same name, escaping
 * entries, cut archives, packing a folder back in place with either type, and releasing file
 * handles. ImageHelper is checked pixel by pixel for letterboxing, scaling and colour filters,
 * LoadBitmap for its three sizing modes and a non-picture file, and myFileInfo for natural
 * ordering of files and XML items.
 */
using System.IO;
using System.Linq;
using BrisaTec.Library;
using SkiaSharp;
using Xunit;

namespace BrisaTec.Tests
{
    public class FileHelperTests
    {
        [Fact]
        public void DeCompressUnpacksPackageIntoFolderAndSkipsEscapingEntry()
        {
            using var phone = new Phone();
            string package = phone.Package("work/theme.mtz", ("../escape.txt", "x"), ("icons/a.txt", "A"), ("description.xml", "<theme/>"));
            Assert.Equal("OK", FileHelper.DeCompress(package));
            // The package path itself now names the folder holding the unpacked entries.
            Assert.Equal("A", File.ReadAllText(package + "/icons/a.txt"));
            Assert.Equal("<theme/>", File.ReadAllText(package + "/description.xml"));
            // The ../ entry would land beside the package in work; it must be skipped while the
            // other entries are still written.
            Assert.False(File.Exists(phone.File("work/escape.txt")));
            // No temporary .zip copy may be left next to the folder.
            Assert.False(File.Exists(package + ".zip"));
        }

        [Fact]
        public void DeCompressOfACutPackageLeavesNoFileOpen()
        {
            using var phone = new Phone();
            var random = new System.Random(1);
            // Seeded random letters barely compress, so the entry stays far beyond the 200 bytes
            // kept below and the cut removes the end of the archive, including its central
            // directory.
            string package = phone.Package("work/cut.mtz", ("icons/a.txt", new string(Enumerable.Range(0, 3000).Select(_ => (char)random.Next('a', 'z')).ToArray())));
            File.WriteAllBytes(package, File.ReadAllBytes(package)[..200]);
            Assert.NotEqual("OK", FileHelper.DeCompress(package, phone.File("work/out")));
            // Each link in /proc/self/fd points at a file this process holds open, so none may
            // point into the card after the failure; the check needs Linux.
            Assert.DoesNotContain(Directory.GetFiles("/proc/self/fd"), fd => new FileInfo(fd).LinkTarget?.StartsWith(phone.Sdcard) == true);
        }

        [Theory]
        [InlineData("Java")]
        [InlineData("DotNet")]
        public void CompressReplacesFolderWithZipOfRelativeEntries(string type)
        {
            using var phone = new Phone();
            string folder = phone.File("work/icons");
            Directory.CreateDirectory(folder + "/res/drawable");
            File.WriteAllText(folder + "/a.txt", "A");
            File.WriteAllBytes(folder + "/res/drawable/b.png", new byte[3000]);
            Assert.Equal("OK", FileHelper.Compress(folder, type));
            // The folder path now names a single zip, which DeCompress then turns back into the
            // folder.
            Assert.True(File.Exists(folder));
            // Names are relative to the folder with forward slashes, and the two folders res and
            // res/drawable get no entries of their own.
            Assert.Equal(new[] { "a.txt", "res/drawable/b.png" }, Phone.Entries(folder).OrderBy(e => e));
            Assert.Equal("OK", FileHelper.DeCompress(folder));
            Assert.Equal(3000, new FileInfo(folder + "/res/drawable/b.png").Length);
        }

        [Fact]
        public void JavaCompressClosesEveryFile()
        {
            using var phone = new Phone();
            string folder = phone.File("work/icons");
            Directory.CreateDirectory(folder);
            File.WriteAllText(folder + "/a.txt", "A");
            File.WriteAllText(folder + "/b.txt", "B");
            // Unlike Compress, this writes a separate zip and leaves the folder and its files in
            // place.
            Assert.Equal("OK", FileHelper.JavaCompress(folder, phone.File("work/icons.zip")));
            foreach (var file in Directory.GetFiles(folder))
                File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }
    }

    public class ImageHelperTests
    {
        static SKColor Pixel(string file, int x, int y)
        {
            using var bitmap = SKBitmap.Decode(file);
            return bitmap.GetPixel(x, y);
        }

        [Fact]
        public void ResizeLetterboxesPictureCentredInTargetSize()
        {
            using var phone = new Phone();
            string wide = phone.Picture("p/wide.png", 200, 100), tall = phone.Picture("p/tall.png", 100, 300, 0xFF00FF00);
            // 200x100 into 96x96 scales by 96/200 = 0.48 to 96x48, centred with (96 - 48) / 2 = 24
            // rows above, so rows 24 to 71 are red and rows 23 and 72 transparent.
            ImageHelper.resizeImage(wide, phone.File("r/wide.png"), 96, 96);
            // 100x300 scales by 0.32 to 32x96, centred in columns 32 to 63; the .jpg target gives
            // JPEG, so column 20 is checked for lacking green rather than for alpha.
            ImageHelper.resizeImage(tall, phone.File("r/tall.jpg"), 96, 96);
            using (var bitmap = SKBitmap.Decode(phone.File("r/wide.png")))
                Assert.Equal((96, 96), (bitmap.Width, bitmap.Height));
            Assert.Equal(0, Pixel(phone.File("r/wide.png"), 48, 23).Alpha);
            Assert.Equal(SKColors.Red, Pixel(phone.File("r/wide.png"), 48, 24));
            Assert.Equal(SKColors.Red, Pixel(phone.File("r/wide.png"), 0, 71));
            Assert.Equal(0, Pixel(phone.File("r/wide.png"), 0, 72).Alpha);
            using (var codec = SKCodec.Create(phone.File("r/tall.jpg")))
                Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
            Assert.True(Pixel(phone.File("r/tall.jpg"), 48, 48).Green > 240);
            Assert.True(Pixel(phone.File("r/tall.jpg"), 20, 48).Green < 16);
        }

        [Fact]
        public void ResizeToGivenSizeScalesWholePicture()
        {
            using var phone = new Phone();
            string small = phone.Picture("p/small.png", 40, 20);
            // Width 80 with height 0 keeps the 2:1 ratio, giving 80x40; height 60 with width 0
            // gives 120x60. The red bottom-right pixel shows no border was added.
            ImageHelper.resizeImage(small, phone.File("r/wide.png"), 40, 20, 80, 0);
            ImageHelper.resizeImage(small, phone.File("r/high.png"), 40, 20, 0, 60);
            using (var bitmap = SKBitmap.Decode(phone.File("r/wide.png")))
                Assert.Equal((80, 40), (bitmap.Width, bitmap.Height));
            using (var bitmap = SKBitmap.Decode(phone.File("r/high.png")))
                Assert.Equal((120, 60), (bitmap.Width, bitmap.Height));
            Assert.Equal(SKColors.Red, Pixel(phone.File("r/wide.png"), 79, 39));
        }

        [Fact]
        public void ColourFiltersGreyBrightenAndKeepAlpha()
        {
            using var phone = new Phone();
            string red = phone.Picture("p/red.png", 20, 20), grey = phone.Picture("p/grey.png", 20, 20, 0xFF808080);
            string half = phone.Picture("p/half.png", 20, 20, 0x80FF0000), output = phone.File("p/out.png");
            ImageHelper.saturationImage(red, output, 0);
            // Saturation 0 turns pure red into grey 54, about 0.21 of 255.
            Assert.Equal(new SKColor(54, 54, 54), Pixel(output, 5, 5));
            ImageHelper.transparentImage(half, output);
            // The half-transparent red also comes out grey 54 here, and its alpha 0x80 = 128 is
            // kept.
            Assert.Equal(new SKColor(54, 54, 54, 128), Pixel(output, 5, 5));
            ImageHelper.contrastImage(grey, output, 50, 1);
            // Grey 128 rises by 50 to 178 with the arguments 50 and 1; with 0 alone it becomes
            // white.
            Assert.Equal(new SKColor(178, 178, 178), Pixel(output, 5, 5));
            ImageHelper.contrastImage(grey, output, 0);
            Assert.Equal(SKColors.White, Pixel(output, 5, 5));
        }

        /// <summary>
        /// A 1000x400 picture for 100x100: FIT gives 100x40, CROP 100x100, and a null logic 125x50,
        /// the picture divided by 8 with no further scaling.
        /// </summary>
        [Theory]
        [InlineData("FIT", 100, 40)]
        [InlineData("CROP", 100, 100)]
        [InlineData(null, 125, 50)]
        public void LoadBitmapSamplesAndScales(string logic, int width, int height)
        {
            using var phone = new Phone();
            var bitmap = ImageReadHelper.LoadBitmap(phone.Picture("p/big.png", 1000, 400), 100, 100, logic).Result;
            Assert.Equal((width, height), (bitmap.Width, bitmap.Height));
        }
    }

    public class ImageReadHelperTests
    {
        [Fact]
        public void LoadBitmapOfAFileThatIsNoPictureGivesNothingToScale()
        {
            using var phone = new Phone();
            File.WriteAllText(phone.File("not.png"), "x");
            // The file does not decode, so LoadBitmap gives null; .Result would throw if the task
            // failed instead.
            Assert.Null(ImageReadHelper.LoadBitmap(phone.File("not.png"), 80, 80, "CROP").Result);
        }
    }

    public class MyFileInfoTests
    {
        [Fact]
        public void ListsSortNumbersNaturally()
        {
            using var phone = new Phone();
            foreach (var name in new[] { "icon10", "icon20231212123456", "icon2", "b", "icon1" })
                phone.Picture("icons/" + name + ".png", 4, 4);
            // Digit runs compare by value, so icon2 precedes icon10; the 14-digit run exceeds
            // Int32 and must still sort last.
            Assert.Equal(new[] { "b", "icon1", "icon2", "icon10", "icon20231212123456" }, myFileInfo.getInfo(phone.File("icons")).Select(i => i.Name));
            File.WriteAllText(phone.File("list.xml"), "<Data><AppUser><item Name=\"icon10\" ID=\"com.ten\"/><item Name=\"icon2\" ID=\"com.two\"/></AppUser></Data>");
            var list = myFileInfo.getInfo(phone.File("list.xml"), "/ic", "AppUser");
            // Items come from the AppUser section with Tag from ID and Path built as folder, ID
            // and .png, sorted by name as files are, so icon2 comes before icon10.
            Assert.Equal(new[] { "icon2:com.two:/ic/com.two.png", "icon10:com.ten:/ic/com.ten.png" }, list.Select(i => i.Name + ":" + i.Tag + ":" + i.Path));
        }
    }
}
