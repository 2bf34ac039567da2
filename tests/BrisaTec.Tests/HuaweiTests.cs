/*
 * Exercises the Huawei status bar and desktop makers: each fact drives screens with Phone
 * commands, unzips the .hwt written and checks entries, nested archives and description text, and
 * good packages are imported back and checked in the work folder and on screen. Inner lists a zip
 * stored inside the package, Description reads its description.xml, and Import turns a package on
 * the card into picker commands.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace BrisaTec.Tests
{
    public class HuaweiTests
    {
        /// <summary>
        /// Icons in the nested archives and in the work folder sit under this density folder.
        /// </summary>
        const string Res = "res/drawable-xxhdpi/";

        static string[] Inner(string package, string entry)
        {
            using var zip = ZipFile.OpenRead(package);
            // The entry stream is read as a zip in turn; using declarations dispose in reverse
            // order, so the nested archive closes before the outer one.
            using var inner = new ZipArchive(zip.GetEntry(entry).Open());
            return inner.Entries.Select(e => e.FullName).ToArray();
        }

        static string Description(string package)
        {
            using var zip = ZipFile.OpenRead(package);
            return new StreamReader(zip.GetEntry("description.xml").Open()).ReadToEnd();
        }

        /// <summary>
        /// Walks the card path folder by folder and then picks the file by its bare name, so it
        /// only reaches packages lying directly in the card folder.
        /// </summary>
        static string[] Import(Phone phone, string package) =>
            phone.Sdcard.Split('/', System.StringSplitOptions.RemoveEmptyEntries).Append(Path.GetFileName(package))
                .Select(d => "item directoryList " + d).Prepend("tap btnThemeInput").ToArray();

        [Fact]
        public void StatusBarThemeIsMadeAndImported()
        {
            using var phone = new Phone();
            string red = phone.Picture("pics/red.png", 60, 40), blue = phone.Picture("pics/blue.png", 60, 40);
            phone.Run("tap btnMainHwtSystemUI", "tap btnThemeBlank", "tap btnSignalInput",
                "item gvImageList WiFi 1格", "pick " + red, "tap tabPage1", "item gvImageList 信号 2格", "pick " + blue, "back",
                "tap btnStabusInput", "item gvImageList 闹钟", "pick " + red, "item gvImageList 蓝牙", "pick " + blue, "back",
                "type edtTitle 蓝天");
            // With the author still empty, create only prompts; the next line supplies the author
            // and creates.
            Assert.Contains("请填写主题作者", phone.Run("tap btnThemeCreate"));
            phone.Run("type edtAuthor 小明", "tap btnThemeCreate");

            string hwt = phone.File("蓝天.hwt");
            Assert.Equal(new[] { "com.android.systemui", "description.xml", "preview/preview_systemui_0.jpg" }, Phone.Entries(hwt).OrderBy(e => e));
            var inner = Inner(hwt, "com.android.systemui");
            // Each signal pick yields a plain and a _fully icon, and both .9 backgrounds are
            // present although no picture was chosen for them.
            foreach (var icon in new[] { "stat_sys_wifi_signal_1", "stat_sys_wifi_signal_1_fully", "stat_sys_signal_2", "stat_sys_signal_2_fully",
                "stat_sys_alarm", "stat_sys_data_bluetooth", "status_background.9", "notification_panel_bg.9" })
                Assert.Contains(Res + icon + ".png", inner);
            string xml = Description(hwt);
            Assert.Contains("<title>蓝天</title>", xml);
            Assert.Contains("<designer>小明</designer>", xml);

            // The screen is reopened and the new package imported; its icons must come back into
            // the work folder and the alarm item must show an image.
            phone.Run("back", "tap btnMainHwtSystemUI");
            phone.Run(Import(phone, hwt));
            Assert.True(File.Exists(phone.File("iMeihua/HwtSystemUI/com.android.systemui/" + Res + "stat_sys_alarm.png")));
            Assert.Contains("\"闹钟\" tag=stat_sys_alarm [image]", phone.Run("tap btnStabusInput", "screen"));
        }

        [Fact]
        public void DamagedThemesAreNeitherReportedImportedNorSaved()
        {
            using var phone = new Phone();
            string hwt = phone.File("bad.hwt");
            File.WriteAllText(hwt, "x");
            // A user app is chosen on the desktop screen first, which is shown to open on 设置 until
            // one is.
            string output = phone.Run("install com.tencent.mm 微信", "tap btnMainHwtDesktop", "tap btnAppUser", "tap btnImagePickMul",
                "item gridGallery 微信", "tap btnGalleryOk", "back", "back");
            // On each screen the one-byte file is imported and a creation is tried, each expected
            // to give an error toast.
            foreach (var screen in new[] { "btnMainHwtDesktop", "btnMainHwtSystemUI" })
                output += phone.Run("back", "tap " + screen) + phone.Run(Import(phone, hwt)) + phone.Run("type edtTitle 空", "type edtAuthor 我", "tap btnThemeCreate");
            // A valid outer zip whose icons and com.android.systemui entries hold text instead of
            // archives.
            string inner = phone.Package("inner.hwt", ("description.xml", "<theme/>"), ("icons", "x"), ("com.android.systemui", "x"));
            foreach (var screen in new[] { "btnMainHwtDesktop", "btnMainHwtSystemUI" })
                output += phone.Run("back", "tap " + screen) + phone.Run(Import(phone, inner));
            // Six toasts: two per screen for the broken file and one per screen for the bad nested
            // entries; Split gives one more piece than there are separators.
            Assert.Equal(6, output.Split("toast: 错误：").Length - 1);
            Assert.DoesNotContain("完毕", output);
            Assert.DoesNotContain("成功", output);
        }

        [Fact]
        public void BatteryIconGetsItsBlackAndNewCopies()
        {
            using var phone = new Phone();
            string red = phone.Picture("pics/red.png", 60, 40);
            phone.Run("tap btnMainHwtSystemUI", "tap btnThemeBlank", "tap btnBatteryInput", "check chkPhotoSame",
                "item gvImageList 电量 7%", "pick " + red, "tap tabPage1", "item gvImageList 充电 15%", "pick " + red);
            var files = Directory.GetFiles(phone.File("iMeihua/HwtSystemUI/com.android.systemui/" + Res)).Select(Path.GetFileName);
            // Six names, each with a _new twin, twelve files in all, must be in the work folder
            // right after picking, before any package is made.
            foreach (var name in new[] { "battery_7", "battery_black_7", "battery_charge_anim_7", "battery_black_charge_anim_7",
                "battery_charge_anim_15", "battery_black_charge_anim_15" })
            {
                Assert.Contains(name + ".png", files);
                Assert.Contains(name + "_new.png", files);
            }
        }

        [Fact]
        public void IconThemeWaitsForUserAppsThenIsMadeAndImported()
        {
            using var phone = new Phone();
            string red = phone.Picture("pics/red.png", 96, 96), wall = phone.Picture("pics/wall.jpg", 90, 160);
            phone.Run("install com.tencent.mm 微信", "install com.sina.weibo 微博");
            Assert.Contains("== 设置", phone.Run("tap btnMainHwtDesktop", "screen"));
            phone.Run("tap btnAppUser", "tap btnImagePickMul", "item gridGallery 微信", "item gridGallery 微博", "tap btnGalleryOk", "back", "back",
                "tap btnThemeBlank", "tap btnIconInput", "item gvImageList 相机", "pick " + red, "item gvImageList 电话", "pick " + red,
                "tap tabPage1", "item gvImageList 微信", "pick " + red, "item gvImageList 微博", "pick " + red,
                "tap tabPage2", "item gvImageList 图标背景", "pick " + red, "item gvImageList 图标遮罩", "pick " + red, "back",
                "tap btnPicture1", "pick " + wall, "tap btnPicture2", "pick " + wall, "type edtTitle 海风", "type edtAuthor 小红", "tap btnThemeCreate");

            string hwt = phone.File("海风.hwt");
            Assert.Equal(new[] { "description.xml", "icons", "preview/cover.jpg", "preview/preview_icons_0.jpg", "preview/unlock_wallpaper_0.jpg",
                "wallpaper/home_wallpaper_0.jpg", "wallpaper/unlock_wallpaper_0.jpg" }, Phone.Entries(hwt).OrderBy(e => e));
            var icons = Inner(hwt, "icons");
            // One pick can fill several names: 相机 gives both camera packages and 电话 both phone
            // packages.
            foreach (var icon in new[] { "config.xml", "com.huawei.camera.png", "com.android.hwcamera.png", "com.android.phone.png", "com.android.incallui.png",
                "com.tencent.mm.png", "com.sina.weibo.png", "icon_background.png", "icon_mask.png" })
                Assert.Contains(icon, icons);
            Assert.Contains("<author>小红</author>", Description(hwt));

            phone.Run("back", "tap btnMainHwtDesktop");
            phone.Run(Import(phone, hwt));
            Assert.True(File.Exists(phone.File("iMeihua/HwtTheme/icons/com.tencent.mm.png")));
            // The trailing newline pins the label to exactly 图标 with nothing after it.
            Assert.Contains("btnIconInput Button \"图标\"\n", phone.Run("screen"));
        }
    }
}
