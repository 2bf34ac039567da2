/*
 * Drives the font makers through Phone commands and checks the packages they write. Make is the
 * path both facts share: it puts a font and two pictures on the card, imports the font by walking
 * the picker from the root, sets both previews, shows that an empty title gives a prompt and no
 * package, and returns the path of the package named after the title. The facts open that package
 * as a zip and compare entries byte for byte, and the theory checks that an unwritable title is
 * reported as an error.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace BrisaTec.Tests
{
    public class FontTests
    {
        /// <summary>
        /// 3000 bytes of a repeating pattern; the byte cast keeps i * 7 modulo 256, so i = 37 gives
        /// 259, stored as 3.
        /// </summary>
        static readonly byte[] Font = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();

        // Imports My Font.ttf through the file picker and both previews, tries an empty title, then makes the package.
        static string Make(Phone phone, string mainButton, string ext)
        {
            Directory.CreateDirectory(phone.File("fonts"));
            File.WriteAllBytes(phone.File("fonts/My Font.ttf"), Font);
            phone.Picture("big.png", 60, 90);
            phone.Picture("small.jpg", 30, 20, 0xFF0000FF);
            phone.Run("tap " + mainButton);
            void Import()
            {
                phone.Run("tap btnThemeInput");
                // Splitting the absolute path and dropping empty pieces gives one picker item per
                // folder from the root down, so the walk works wherever the card lies.
                foreach (var dir in phone.File("fonts").Split('/').Where(d => d != ""))
                    phone.Run("item directoryList " + dir);
                phone.Run("item directoryList My Font.ttf");
                // The title is prefilled from the font file name without its extension.
                Assert.Contains("edtTitle EditText \"My Font\"", phone.Screen());
            }
            Import();
            phone.Run("tap btnPicture1", "pick " + phone.File("big.png"), "tap btnPicture2", "pick " + phone.File("small.jpg"));
            Assert.Contains("请填写字体名称", phone.Run("type edtTitle ", "type edtAuthor 张三", "tap btnThemeCreate"));
            // The empty-title attempt must leave no package with this extension on the card, not
            // just show the prompt.
            Assert.Empty(Directory.GetFiles(phone.Sdcard, "*" + ext));
            Assert.Contains("成功", phone.Run("type edtTitle 我的字体", "tap btnThemeCreate"));
            return phone.File("我的字体" + ext);
        }

        static byte[] Read(ZipArchive zip, string entry)
        {
            using var stream = new MemoryStream();
            zip.GetEntry(entry).Open().CopyTo(stream);
            return stream.ToArray();
        }

        [Fact]
        public void MtzFontPackage()
        {
            using var phone = new Phone();
            string package = Make(phone, "btnMainMtzFont", ".mtz");
            // Ordinal ordering keeps the expected order independent of culture; the font is stored
            // as Roboto-Regular.ttf, not under its own name.
            Assert.Equal(new[] { "description.xml", "fonts/Roboto-Regular.ttf", "preview/preview_fonts_0.jpg", "preview/preview_fonts_small_0.jpg" },
                Phone.Entries(package).OrderBy(e => e, System.StringComparer.Ordinal));
            using var zip = ZipFile.OpenRead(package);
            Assert.Equal(Font, Read(zip, "fonts/Roboto-Regular.ttf"));
            // Both previews keep their original bytes, so the PNG is stored unchanged under a .jpg
            // name.
            Assert.Equal(File.ReadAllBytes(phone.File("big.png")), Read(zip, "preview/preview_fonts_0.jpg"));
            Assert.Equal(File.ReadAllBytes(phone.File("small.jpg")), Read(zip, "preview/preview_fonts_small_0.jpg"));
            var xml = XDocument.Load(new MemoryStream(Read(zip, "description.xml"))).Root;
            Assert.Equal("我的字体", xml.Element("title").Value);
            Assert.Equal("张三", xml.Element("author").Value);
            // The single author field fills both author and designer.
            Assert.Equal("张三", xml.Element("designer").Value);
        }

        [Fact]
        public void TxjFontPackage()
        {
            using var phone = new Phone();
            // a work folder left from an earlier font with another ID
            Directory.CreateDirectory(phone.File("iMeihua/TxjFont"));
            File.WriteAllText(phone.File("iMeihua/TxjFont/1.xml"), "<bbkfont/>");
            string package = Make(phone, "btnMainTxjFont", ".txj");
            using var zip = ZipFile.OpenRead(package);
            // The ID is not fixed, so it is read back from the one .ttf entry and every other name
            // is checked against it; a stale 1.xml would show up as an extra entry.
            string id = Path.GetFileNameWithoutExtension(Phone.Entries(package).Single(e => e.EndsWith(".ttf")));
            Assert.Equal(new[] { id + ".ttf", id + ".xml", id + "_preview.jpg", id + "_thumb.jpg" },
                Phone.Entries(package).OrderBy(e => e, System.StringComparer.Ordinal));
            Assert.Equal(Font, Read(zip, id + ".ttf"));
            Assert.Equal(File.ReadAllBytes(phone.File("big.png")), Read(zip, id + "_preview.jpg"));
            Assert.Equal(File.ReadAllBytes(phone.File("small.jpg")), Read(zip, id + "_thumb.jpg"));
            var xml = XDocument.Load(new MemoryStream(Read(zip, id + ".xml"))).Root;
            Assert.Equal("bbkfont", xml.Name.LocalName);
            Assert.Equal(id, xml.Element("id").Value);
            Assert.Equal("我的字体", xml.Element("name").Value);
            Assert.Equal("张三", xml.Element("author").Value);
            Assert.Equal(id + ".ttf", xml.Element("file").Value);
        }

        [Theory]
        [InlineData("btnMainMtzFont")]
        [InlineData("btnMainTxjFont")]
        public void PackageThatCannotBeWrittenIsReportedAsAnError(string mainButton)
        {
            using var phone = new Phone();
            File.WriteAllBytes(phone.File("a.ttf"), Font);
            // Each Prepend puts its argument first, so the commands run as the main button, the
            // picker button, then one item per folder down to a.ttf.
            phone.Run(phone.File("a.ttf").Split('/').Where(d => d != "").Select(d => "item directoryList " + d).Prepend("tap btnThemeInput").Prepend("tap " + mainButton).ToArray());
            // The title names a folder that does not exist, so the package cannot be written
            // there.
            string output = phone.Run("type edtTitle 无此目录/字体", "type edtAuthor 张三", "tap btnThemeCreate");
            Assert.Contains("toast: 错误：", output);
            Assert.DoesNotContain("成功", output);
        }
    }
}
