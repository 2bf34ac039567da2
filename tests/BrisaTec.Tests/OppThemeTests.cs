/*
 * Tests the OPPO theme screens. Each test builds a .theme package under Download that holds
 * theme.xml and four nested zips (icons, launcher, status bar and wallpaper), imports it by
 * walking the directory picker, and then replaces pictures. It then checks either the working
 * folder under iMeihua/OppTheme or the rebuilt package, which it compares one nested part at a
 * time.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace BrisaTec.Tests
{
    public class OppThemeTests
    {
        /// <summary>
        /// The folder each nested zip keeps its pictures in; the file names below are appended to
        /// it.
        /// </summary>
        const string Res = "res/drawable-xxhdpi/";

        /// <summary>
        /// Builds a zip in memory in which each entry holds the text x. The archive is disposed
        /// before ToArray so its central directory is written, and leaveOpen keeps the MemoryStream
        /// usable for that call.
        /// </summary>
        static byte[] Zip(params string[] entries)
        {
            var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                foreach (var entry in entries)
                    using (var writer = new StreamWriter(zip.CreateEntry(entry).Open()))
                        writer.Write("x");
            return stream.ToArray();
        }

        // A .theme with its four inner packages (the one named damaged is not a zip), imported through the file picker from the phone's storage.
        static string Import(Phone phone, string name, string damaged = null)
        {
            string theme = phone.File("Download/" + name);
            Directory.CreateDirectory(Path.GetDirectoryName(theme));
            using (var zip = ZipFile.Open(theme, ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(zip.CreateEntry("theme.xml").Open()))
                    writer.Write("<theme><name>t</name></theme>");
                // Each pair names a nested package and the one picture it holds; e.g. icons holds
                // res/drawable-xxhdpi/com.android.mms.png.
                foreach (var (part, file) in new[] { ("icons", "com.android.mms.png"), ("com.oppo.launcher", "iconbg.png"),
                    ("com.android.systemui", "stat_sys_alarm.png"), ("wallpaper", "oppo_default_wallpaper.jpg") })
                    using (var s = zip.CreateEntry(part).Open())
                        s.Write(part == damaged ? new byte[] { 1, 2, 3 } : Zip(Res + file));
            }
            phone.Run("tap btnThemeInput");
            // Taps each path segment of the absolute file, dropping the empty one from the leading
            // slash; the returned text is the output of those taps, where the import result
            // appears.
            return phone.Run(theme.Split('/').Where(d => d.Length > 0).Select(d => "item directoryList " + d).ToArray());
        }

        /// <summary>
        /// A phone on the OPPO screen with my.theme already imported successfully.
        /// </summary>
        static Phone Imported()
        {
            var phone = new Phone();
            phone.Run("tap btnMainOppTheme");
            Assert.Contains("toast: 主题导入完毕", Import(phone, "my.theme"));
            return phone;
        }

        static string[] Inner(string package, string part)
        {
            using var zip = ZipFile.OpenRead(package);
            using var copy = new MemoryStream();
            // The nested entry is copied into memory so it can be opened as an archive of its own.
            zip.GetEntry(part).Open().CopyTo(copy);
            using var inner = new ZipArchive(copy);
            return inner.Entries.Select(e => e.FullName).ToArray();
        }

        [Fact]
        public void ImportReplaceIconsAndWallpaperThenCreate()
        {
            using var phone = Imported();
            string red = phone.Picture("Pictures/red.png", 96, 96), wall = phone.Picture("Pictures/wall.jpg", 108, 192);
            // Two slots on the first tab, two on tabPage1 and the folder background on tabPage2
            // get the red icon; btnPicture1 then picks the wallpaper before creating.
            phone.Run("tap btnIconInput", "item gvImageList 电话", "pick " + red, "item gvImageList 相机", "pick " + red,
                "tap tabPage1", "item gvImageList 微信", "pick " + red, "item gvImageList QQ", "pick " + red,
                "tap tabPage2", "item gvImageList 文件夹背景", "pick " + red, "back",
                "tap btnPicture1", "pick " + wall, "tap btnThemeCreate");
            // Back on the theme screen, with the create button shown without the [off] marker.
            Assert.Contains("btnThemeCreate Button \"生成\"\n", phone.Screen());
            // The output is found by its 主题_ prefix and .theme extension, and exactly one must
            // exist.
            string package = Directory.GetFiles(phone.File("Download"), "主题_*.theme").Single();
            Assert.Equal(new[] { "com.android.systemui", "com.oppo.launcher", "icons", "theme.xml", "wallpaper" },
                Phone.Entries(package).OrderBy(e => e, System.StringComparer.Ordinal));
            // The imported mms icon stays, and the four picked icons are added beside it, each
            // under the package name its slot maps to.
            Assert.Equal(new[] { "com.android.contacts", "com.android.mms", "com.oppo.camera", "com.tencent.mm", "com.tencent.mobileqq" }
                .Select(n => Res + n + ".png"), Inner(package, "icons").OrderBy(e => e, System.StringComparer.Ordinal));
            // The folder background goes to the launcher part, next to the imported iconbg.png.
            Assert.Equal(new[] { Res + "folder_icon_bg.png", Res + "iconbg.png" }, Inner(package, "com.oppo.launcher").OrderBy(e => e));
            // The picked JPEG replaces the wallpaper under the imported wallpaper's file name.
            Assert.Equal(new[] { Res + "oppo_default_wallpaper.jpg" }, Inner(package, "wallpaper"));
            // These picks leave the status bar part as it was imported.
            Assert.Equal(new[] { Res + "stat_sys_alarm.png" }, Inner(package, "com.android.systemui"));
        }

        [Fact]
        public void DamagedInnerPackageIsReportedAndAnotherThemeCanBeImported()
        {
            using var phone = new Phone();
            phone.Run("tap btnMainOppTheme");
            // Without the completion text the import has failed; the error shows in tvInfo, and a
            // fresh import afterwards still completes.
            Assert.DoesNotContain("完毕", Import(phone, "bad.theme", "icons"));
            Assert.Contains("tvInfo TextView \"错误：", phone.Screen());
            Assert.Contains("toast: 主题导入完毕", Import(phone, "my.theme"));
        }

        [Fact]
        public void SignalIconGoesToAllItsCopies()
        {
            using var phone = Imported();
            string red = phone.Picture("Pictures/red.png", 60, 40);
            phone.Run("tap btnWiFiSignal", "item gvImageList WiFi 4格", "pick " + red,
                "tap tabPage1", "item gvImageList 信号 4格", "pick " + red);
            // Only names containing signal_ are kept, which leaves out the imported alarm icon.
            var files = Directory.GetFiles(phone.File("iMeihua/OppTheme/com.android.systemui/" + Res))
                .Select(Path.GetFileNameWithoutExtension).Where(f => f.Contains("signal_")).OrderBy(f => f, System.StringComparer.Ordinal);
            // One WiFi pick gives the plain icon and its _black copy; one mobile signal pick gives
            // the nine variants listed, 11 files in all.
            Assert.Equal(new[] { "stat_sys_signal_4", "stat_sys_signal_4_black", "stat_sys_signal_4_roam", "stat_sys_signal_4_roam_black",
                "stat_sys_signal_cu_4", "stat_sys_signal_cu_4_black", "stat_sys_signal_lte_4", "stat_sys_signal_lte_4_single",
                "stat_sys_signal_lte_4_single_black", "stat_sys_wifi_signal_4", "stat_sys_wifi_signal_4_black" }, files);
        }

        [Fact]
        public void BatteryIconMakesChargingCopyOnlyWhenTicked()
        {
            using var phone = Imported();
            string red = phone.Picture("Pictures/red.png", 60, 40);
            // The 10% pick is made before chkPhotoSame is ticked, and the 50% pick after.
            phone.Run("tap btnBatteryInput", "item gvImageList 电量 10", "pick " + red, "check chkPhotoSame", "item gvImageList 电量 50", "pick " + red);
            var files = Directory.GetFiles(phone.File("iMeihua/OppTheme/com.android.systemui/" + Res))
                .Select(Path.GetFileNameWithoutExtension).Where(f => f.Contains("battery")).OrderBy(f => f, System.StringComparer.Ordinal);
            // Only the pick made with the box ticked also writes a stat_sys_battery_fast copy.
            Assert.Equal(new[] { "stat_sys_battery_10", "stat_sys_battery_50", "stat_sys_battery_fast_50" }, files);
        }
    }
}
