/*
 * Drives the .mtz desktop maker through Phone commands and checks the package it writes or the
 * errors it reports. Start installs one app and chooses it as a user app before anything else;
 * Walk turns a path into picker items; Blend clears the blend list and fills it with chosen
 * pictures from the blend folder, returning the screen text; Zip builds packages in memory and
 * Read reads an entry as text.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace BrisaTec.Tests
{
    /// <summary>小米图标主题: user apps chosen in 设置, icons on the three tabs, 全覆盖图标, wallpapers, the .mtz.</summary>
    public class MtzDesktopTests
    {
        static string[] Walk(string dir) =>
            dir.Split('/', System.StringSplitOptions.RemoveEmptyEntries).Select(d => "item directoryList " + d).ToArray();

        static string Start(Phone phone) => phone.Run("install com.tencent.mm 微信", "tap btnMainMtzDesktop", "tap btnAppUser",
            "tap btnImagePickMul", "item gridGallery 微信", "tap btnGalleryOk", "back", "back");

        static string Blend(Phone phone, params int[] picks) =>
            phone.Run(new[] { "tap btnBlendImage", "tap btnImagePickMul" }.Concat(Walk(phone.File("blend")))
                .Concat(new[] { "tap btnConfirm", "tap btnClearAll" }).Concat(picks.Select(i => "item gridGallery " + i))
                .Concat(new[] { "tap btnGalleryOk", "screen", "back" }).ToArray());

        static byte[] Zip(params (string Entry, byte[] Data)[] entries)
        {
            var memory = new MemoryStream();
            // leaveOpen keeps the MemoryStream usable after the archive is disposed, and the
            // archive writes its central directory on dispose, so ToArray must come after the
            // using block.
            using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                foreach (var (entry, data) in entries)
                    using (var stream = zip.CreateEntry(entry).Open())
                        stream.Write(data);
            return memory.ToArray();
        }

        static string Read(ZipArchive zip, string entry) => new StreamReader(zip.GetEntry(entry).Open()).ReadToEnd();

        [Fact]
        public void ImportedThemeWithIconsBlendAndWallpaperMakesMtz()
        {
            using var phone = new Phone();
            foreach (var c in new[] { "a", "b", "c", "wall" })
                phone.Picture($"pics/{c}.png", 96, 96);
            for (int i = 0; i < 3; i++)
                phone.Picture($"blend/{i}x.png", 96, 96, 0xFF0000FFu + (uint)i * 0x100);
            byte[] png = File.ReadAllBytes(phone.File("pics/a.png"));
            // The old icons hold a browser icon that must survive and old.png as the only blend
            // image, which the new blend list must replace.
            byte[] icons = Zip(("res/drawable-xxhdpi/com.android.browser.png", png), ("res/drawable-xxhdpi/old.png", png),
                ("transform_config.xml", System.Text.Encoding.UTF8.GetBytes(
                    "<IconTransform><IconFilters><Filter name=\"BlendImage\"><Param name=\"images\" value=\"old.png\"/></Filter></IconFilters></IconTransform>")));
            File.WriteAllBytes(phone.File("old.mtz"), Zip(("icons", icons),
                ("description.xml", System.Text.Encoding.UTF8.GetBytes("<theme><title>t</title><designer/><author/><uiVersion>4</uiVersion></theme>"))));

            string output = Start(phone);
            // This toast is already in Start's output, which chooses the user app.
            Assert.Contains("toast: 先选择要修改图标的第三方应用才能制作主题。", output);
            output += phone.Run(new[] { "tap btnThemeInput" }.Concat(Walk(phone.File("old.mtz"))).Concat(new[] {
                "tap btnIconInput", "item gvImageList 相机", "pick " + phone.File("pics/a.png"),
                "tap tabPage1", "item gvImageList 微信", "pick " + phone.File("pics/b.png"),
                "tap tabPage2", "item gvImageList 图标遮罩", "pick " + phone.File("pics/c.png"), "back" }).ToArray());
            output += Blend(phone, 0, 2) + phone.Run("tap btnPicture1", "pick " + phone.File("pics/wall.png"),
                "type edtTitle 蓝天", "type edtAuthor 我", "check rabtMIUI8", "tap btnThemeCreate");
            Assert.DoesNotContain("error", output);

            // The package folder is not fixed, so the whole card is searched for exactly one
            // 蓝天.mtz.
            string mtz = Directory.GetFiles(phone.Sdcard, "蓝天.mtz", SearchOption.AllDirectories).Single();
            // Assert.Subset takes the superset first: all four names must be in the package, other
            // entries may be too.
            Assert.Subset(Phone.Entries(mtz).ToHashSet(), new[] { "icons", "description.xml", "wallpaper/default_wallpaper.jpg",
                "preview/preview_miwallpaper_0.jpg" }.ToHashSet());
            using var theme = ZipFile.OpenRead(mtz);
            string description = Read(theme, "description.xml");
            Assert.Contains("<title>蓝天</title>", description);
            Assert.Contains("<uiVersion>8</uiVersion>", description);
            Assert.Contains("<author>我</author>", description);
            using var inner = new ZipArchive(theme.GetEntry("icons").Open());
            var names = inner.Entries.Select(e => e.FullName).Where(n => n.StartsWith("res/")).Select(Path.GetFileName).OrderBy(n => n, System.StringComparer.Ordinal);
            // old.png is gone, picks 0 and 2 are renumbered 0.png and 1.png, the browser icon
            // survives and 相机 fills two camera names.
            Assert.Equal(new[] { "0.png", "1.png", "com.android.browser.png", "com.android.camera.png", "com.android.camera2.png",
                "com.tencent.mm.png", "icon_mask.png" }, names);
            // The blend filter lists the new files joined by |.
            Assert.Contains("value=\"0.png|1.png\"", Read(inner, "transform_config.xml"));
        }

        [Fact]
        public void BlendListIsReplacedAndOldPicturesRemoved()
        {
            using var phone = new Phone();
            for (int i = 0; i < 3; i++)
                phone.Picture($"blend/{i}x.png", 96, 96);
            string output = Start(phone) + phone.Run("tap btnThemeBlank");
            string screen = Blend(phone, 0, 1, 2);
            Assert.Contains("\"2.png\"", screen);
            // No blend item may show an empty label.
            Assert.DoesNotContain("\"\"", screen);
            output += screen + Blend(phone, 1);
            Assert.DoesNotContain("error", output);

            string icons = phone.File("iMeihua/MtzTheme/icons");
            // The second call picked one picture, so the three earlier files are removed and the
            // one left is named 0.png.
            Assert.Equal(new[] { "0.png" }, Directory.GetFiles(icons + "/res/drawable-xxhdpi").Select(Path.GetFileName));
            Assert.Contains("<Param name=\"images\" value=\"0.png\" />", File.ReadAllText(icons + "/transform_config.xml"));
        }

        [Fact]
        public void DamagedThemeIsNeitherReportedImportedNorSaved()
        {
            using var phone = new Phone();
            File.WriteAllText(phone.File("bad.mtz"), "x");
            string output = Start(phone) + phone.Run(new[] { "tap btnThemeInput" }.Concat(Walk(phone.File("bad.mtz")))
                .Concat(new[] { "type edtTitle 空", "type edtAuthor 我", "tap btnThemeCreate" }).ToArray());
            // Two toasts: one for importing the broken file and one for trying to create
            // afterwards.
            Assert.Equal(2, output.Split("toast: 错误：").Length - 1);
            Assert.DoesNotContain("完毕", output);
            Assert.DoesNotContain("成功", output);
            // A zip that opens but whose icons entry is not an archive must also fail on import
            // without the 完毕 message.
            phone.Package("inner.mtz", ("description.xml", "<theme/>"), ("icons", "x"));
            output = phone.Run(new[] { "back", "tap btnMainMtzDesktop", "tap btnThemeInput" }.Concat(Walk(phone.File("inner.mtz"))).ToArray());
            Assert.Contains("toast: 错误：", output);
            Assert.DoesNotContain("完毕", output);
        }
    }
}
