/*
 * Tests the VIVO theme screens for 2.x and 3.x packages. Itz builds an .itz from a source folder,
 * where the icon folder's name sets the layout (appicons for 2.x, icons for 3.x), and Import walks
 * the picker to it. Tests then replace pictures and check either the working folder under
 * iMeihua/ItzTheme or the exported folder at the storage root. Each screen accepts only its own
 * layout and still works after it refuses one.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace BrisaTec.Tests
{
    public class VivoThemeTests
    {
        // An .itz as VIVO ships it: theme.xml, launcher/icon_bg_one.png (96x96), the icon folder and an inner com.android.systemui zip.
        static string Itz(Phone phone, string name, string iconFolder)
        {
            string dir = phone.File("src-" + name);
            phone.Picture("src-" + name + "/launcher/icon_bg_one.png", 96, 96);
            phone.Picture("src-" + name + "/" + iconFolder + "/com.android.mms.png", 96, 96);
            File.WriteAllText(Path.Combine(dir, "theme.xml"), "<theme/>");
            // The status bar part is a zip made by Package, then moved into the source folder
            // under the name com.android.systemui, with no extension.
            File.Move(phone.Package(name + ".sui", ("stat_sys_alarm_color.png", "x")), Path.Combine(dir, "com.android.systemui"));
            // The source folder is zipped to the storage root under the given name, and that path
            // is returned.
            ZipFile.CreateFromDirectory(dir, phone.File(name));
            return phone.File(name);
        }

        static string Import(Phone phone, string itz) =>
            phone.Run(new[] { "tap btnThemeInput" }.Concat(itz.Trim('/').Split('/').Select(p => "item directoryList " + p)).ToArray());

        /// <summary>
        /// Creating a theme exports a folder, not a file, named with the 主题_ prefix; exactly one
        /// must exist.
        /// </summary>
        static string Exported(Phone phone) => Directory.GetDirectories(phone.Sdcard, "主题_*").Single();

        static (int, int) Size(string png)
        {
            using var bitmap = SkiaSharp.SKBitmap.Decode(png);
            return (bitmap.Width, bitmap.Height);
        }

        [Fact]
        public void Itz2ImportsReplacesIconsStatusAndWallpaperAndExportsTheFolder()
        {
            using var phone = new Phone();
            string icon = phone.Picture("Pictures/a.png", 96, 96), bar = phone.Picture("Pictures/bar.png", 60, 40), wall = phone.Picture("Pictures/w.jpg", 108, 192);
            phone.Run("tap btnMainItzTheme");
            Assert.Contains("主题导入完毕", Import(phone, Itz(phone, "old.itz", "appicons")));
            // Going by the files checked below, 相机 maps to com.android.camera, 图标遮罩 to
            // launcher/icon_mask.png and 耳机 to the status bar headset icon.
            phone.Run("tap btnUserAppIcon", "item gvImageList 相机", "pick " + icon, "back",
                "tap btnSystemIcon", "item gvImageList 图标遮罩", "pick " + icon, "back",
                "tap btnStabusInput", "item gvImageList 耳机", "pick " + bar, "back",
                "tap btnPicture1", "pick " + wall, "tap btnThemeCreate");
            Assert.Contains("btnUserAppIcon Button \"应用图标\"\n", phone.Screen());
            string dir = Exported(phone);
            // The export holds the imported files, the picked ones, the status bar part unpacked
            // into a folder, the wallpaper as default_wallpaper.jpg and a generated launcher
            // preview.
            foreach (var f in new[] { "theme.xml", "appicons/com.android.mms.png", "appicons/com.android.camera.png", "launcher/icon_mask.png",
                "com.android.systemui/stat_sys_alarm_color.png", "com.android.systemui/stat_sys_headset_white.png",
                "wallpaper/default_wallpaper.jpg", "preview/preview_launcher.jpg" })
                Assert.True(File.Exists(Path.Combine(dir, f)), f);
            // The status bar picture is copied as it is, without re-encoding.
            Assert.Equal(File.ReadAllBytes(bar), File.ReadAllBytes(Path.Combine(dir, "com.android.systemui/stat_sys_headset_white.png")));
        }

        [Fact]
        public void Itz2ResizesAPickedIconToIconBgOneWhenAutoProcessIsTicked()
        {
            using var phone = new Phone();
            string big = phone.Picture("Pictures/big.png", 150, 150);
            phone.Run("tap btnMainItzTheme");
            Import(phone, Itz(phone, "old.itz", "appicons"));
            // The first pick is made before chkPhotoEdit is ticked, and the second after.
            phone.Run("tap btnUserAppIcon", "item gvImageList 相机", "pick " + big, "check chkPhotoEdit", "item gvImageList 信息", "pick " + big);
            // Unticked, the 150x150 picture keeps its size; ticked, it is scaled to the 96x96 of
            // launcher/icon_bg_one.png.
            Assert.Equal((150, 150), Size(phone.File("iMeihua/ItzTheme/appicons/com.android.camera.png")));
            Assert.Equal((96, 96), Size(phone.File("iMeihua/ItzTheme/appicons/com.android.mms.png")));
        }

        [Fact]
        public void Itz3NeedsUserAppsThenImportsReplacesIconsAndExports()
        {
            using var phone = new Phone();
            string icon = phone.Picture("Pictures/a.png", 96, 96);
            phone.Run("install com.tencent.mm 微信");
            // With no user apps chosen, opening the 3.x screen lands on the settings screen.
            Assert.Contains("(Setting)", phone.Run("tap btnMainItzTheme3", "screen"));
            // Choosing the app as a user app is what makes its slot available on tabPage1 of the
            // icon screen below.
            phone.Run("tap btnAppUser", "tap btnImagePickMul", "item gridGallery 微信", "tap btnGalleryOk", "back", "back");
            Assert.Contains("主题导入完毕", Import(phone, Itz(phone, "new.itz", "icons")));
            phone.Run("tap btnIconInput", "item gvImageList 相机", "pick " + icon,
                "tap tabPage1", "item gvImageList 微信", "pick " + icon,
                "tap tabPage2", "item gvImageList 图标遮罩", "pick " + icon, "back", "tap btnThemeCreate");
            Assert.Contains("btnIconInput Button \"图标\"\n", phone.Screen());
            string dir = Exported(phone);
            foreach (var f in new[] { "icons/com.android.mms.png", "icons/com.android.camera.png", "icons/com.tencent.mm.png", "launcher/icon_mask.png",
                "com.android.systemui/stat_sys_alarm_color.png" })
                Assert.True(File.Exists(Path.Combine(dir, f)), f);
        }

        [Fact]
        public void Itz2RefusesA3xPackage()
        {
            using var phone = new Phone();
            phone.Run("tap btnMainItzTheme");
            // An icons folder marks a 3.x package, which the 2.x screen refuses, and its icon
            // button stays [off].
            Assert.Contains("这是3.x主题。", Import(phone, Itz(phone, "new.itz", "icons")));
            Assert.Contains("btnUserAppIcon Button \"应用图标\" [off]", phone.Screen());
            // A later 2.x import on the same screen still succeeds.
            Assert.Contains("主题导入完毕", Import(phone, Itz(phone, "old.itz", "appicons")));
        }

        [Fact]
        public void Itz3RefusesA2xPackage()
        {
            using var phone = new Phone();
            phone.Run("install com.tencent.mm 微信", "tap btnMainItzTheme3", "tap btnAppUser", "tap btnImagePickMul",
                "item gridGallery 微信", "tap btnGalleryOk", "back", "back");
            Assert.Contains("不是3.x主题。", Import(phone, Itz(phone, "old.itz", "appicons")));
            Assert.Contains("btnIconInput Button \"图标\" [off]", phone.Screen());
            Assert.Contains("主题导入完毕", Import(phone, Itz(phone, "new.itz", "icons")));
            // The refused 2.x package leaves no appicons folder in the working folder.
            Assert.False(Directory.Exists(phone.File("iMeihua/ItzTheme/appicons")));
        }
    }
}
