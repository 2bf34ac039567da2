/*
 * Drives the MIUI-style status bar theme screens end to end through Phone. Each test starts a
 * blank theme, picks one-colour pictures for icon slots on the sub-screens, and then checks either
 * the files written under the working folder or the .mtz package built from them. Creating a theme
 * packs the chosen icons into a nested com.android.systemui zip inside the .mtz, beside
 * description.xml and two preview images.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace BrisaTec.Tests
{
    public class MtzSystemUITests
    {
        /// <summary>
        /// Working folder, relative to the phone's storage, where the status bar screens write each
        /// picked icon; the tests list or decode files here directly.
        /// </summary>
        const string Icons = "iMeihua/MtzSystemUI/com.android.systemui/res/drawable-xxhdpi/";

        // Starts a blank status bar theme and opens one of its sub-screens.
        static Phone Blank(string screen)
        {
            var phone = new Phone();
            // A 48x48 red picture at the storage root, which the tests pick for every slot.
            phone.Picture("red.png", 48, 48);
            // Main menu, then a blank theme, then the requested sub-screen; the returned phone is
            // left on that sub-screen.
            phone.Run("tap btnMainMtzSystemUI", "tap btnThemeBlank", "tap " + screen);
            return phone;
        }

        [Fact]
        public void BlankThemeWithIconsMakesMtz()
        {
            using var phone = Blank("btnSignalInput");
            string red = phone.File("red.png");
            // On the signal screen, slot 0 of the first tab and slot 0 of tabPage1 become the wifi
            // and mobile signal icons checked below; back returns to the theme screen.
            phone.Run("item gvImageList 0", "pick " + red, "tap tabPage1", "item gvImageList 0", "pick " + red, "back");
            phone.Run("tap btnStabusInput", "item gvImageList 闹钟", "pick " + red, "back");
            phone.Run("tap btnToggleInput", "item gvImageList WLAN", "pick " + red, "tap tabPage2", "item gvImageList 截屏", "pick " + red, "back");
            // The picture for the second battery image is stored under raw-xxhdpi as the charging
            // icon, not under drawable-xxhdpi.
            phone.Run("tap btnBatteryInput", "tap imgMtzBattery2", "pick " + red, "back");
            // Creating with an author but no title is refused with the prompt for a theme name;
            // the second call adds the title and the MIUI 8 radio choice, and succeeds.
            Assert.Contains("请填写主题名称", phone.Run("type edtAuthor 张三", "tap btnThemeCreate"));
            Assert.Contains("成功", phone.Run("type edtTitle 红色", "check rabtMIUI8", "tap btnThemeCreate"));

            // The package is named after the title and written at the storage root.
            string mtz = phone.File("红色.mtz");
            Assert.Equal(new[] { "com.android.systemui", "description.xml", "preview/preview_statusbar_0.jpg", "preview/preview_statusbar_1.jpg" },
                Phone.Entries(mtz).OrderBy(e => e, System.StringComparer.Ordinal));
            using var zip = ZipFile.OpenRead(mtz);
            // The inner com.android.systemui entry is itself a zip, so it is copied into memory to
            // be opened as an archive of its own.
            var inner = new MemoryStream();
            zip.GetEntry("com.android.systemui").Open().CopyTo(inner);
            var icons = new ZipArchive(inner).Entries.Select(e => e.FullName).ToArray();
            foreach (var icon in new[] { "drawable-xxhdpi/stat_sys_wifi_signal_0.png", "drawable-xxhdpi/stat_sys_signal_0.png",
                "drawable-xxhdpi/stat_sys_alarm.png", "drawable-xxhdpi/status_bar_toggle_wifi_on.png",
                "drawable-xxhdpi/status_bar_toggle_screenshot.png", "raw-xxhdpi/stat_sys_battery_charge.png" })
                Assert.Contains("res/" + icon, icons);
            // The title comes from edtTitle, both author and designer come from edtAuthor, and
            // uiVersion 8 comes from the rabtMIUI8 choice.
            var description = XDocument.Load(zip.GetEntry("description.xml").Open()).Root;
            Assert.Equal("红色", description.Element("title").Value);
            Assert.Equal("张三", description.Element("author").Value);
            Assert.Equal("张三", description.Element("designer").Value);
            Assert.Equal("8", description.Element("uiVersion").Value);
            // Creating again with only a new title also succeeds and writes a second package
            // beside the first.
            Assert.Contains("成功", phone.Run("type edtTitle 蓝色", "tap btnThemeCreate"));
            Assert.True(File.Exists(phone.File("蓝色.mtz")));
        }

        [Fact]
        public void DamagedThemeCanBeFollowedByAnotherImport()
        {
            using var phone = new Phone();
            // Plain text rather than a zip, so importing it must fail.
            File.WriteAllText(phone.File("bad.mtz"), "x");
            phone.Package("good.mtz", ("description.xml", "<theme><title>t</title></theme>"));
            // Builds the picker taps from the absolute storage path; e.g. /tmp/brisatec-ab gives
            // tap btnThemeInput, item directoryList tmp, item directoryList brisatec-ab, item
            // directoryList good.mtz.
            string[] Import(string name) => phone.Sdcard.Split('/', System.StringSplitOptions.RemoveEmptyEntries).Append(name)
                .Select(d => "item directoryList " + d).Prepend("tap btnThemeInput").ToArray();
            phone.Run("tap btnMainMtzSystemUI");
            phone.Run(Import("bad.mtz"));
            // The failure is shown in tvInfo, and the screen stays open so the next import can
            // still run.
            Assert.Contains("tvInfo TextView \"错误：", phone.Screen());
            Assert.Contains("toast: 主题导入完毕", phone.Run(Import("good.mtz")));
            // The create button's label is followed directly by a newline, so it carries no [off]
            // marker, the marker the disabled buttons in the other tests carry.
            Assert.Contains("btnThemeCreate Button \"生成\"\n", phone.Screen());
        }

        [Fact]
        public void ToggleOnMakesGreyOff()
        {
            using var phone = Blank("btnToggleInput");
            // With chkPhotoEdit ticked, picking the Bluetooth on icon also produces its off icon.
            phone.Run("check chkPhotoEdit", "item gvImageList 蓝牙", "pick " + phone.File("red.png"));
            // tabPage1 lists the off icons, and this item now carries an image.
            Assert.Contains("蓝牙\" tag=status_bar_toggle_bluetooth_off [image]", phone.Run("tap tabPage1", "screen"));
            using var off = SkiaSharp.SKBitmap.Decode(phone.File(Icons + "status_bar_toggle_bluetooth_off.png"));
            var c = off.GetPixel(10, 10);
            // Android's saturation 0.5 of pure red: (155, 27, 27)
            Assert.InRange(c.Red, 150, 160);
            Assert.InRange(c.Green, 22, 32);
            Assert.Equal(c.Green, c.Blue);
        }

        [Fact]
        public void SignalMakesItsCopies()
        {
            using var phone = Blank("btnSignalInput");
            string red = phone.File("red.png");
            // Slot 1 on the wifi tab, then the no-signal slot on tabPage1.
            phone.Run("item gvImageList 1", "pick " + red, "tap tabPage1", "item gvImageList 无信号", "pick " + red);
            var made = Directory.GetFiles(phone.File(Icons)).Select(Path.GetFileName).OrderBy(f => f, System.StringComparer.Ordinal);
            // Each pick writes its base name plus a _darkmode copy, and the no-signal pick also
            // writes the _half pair, six files in all.
            Assert.Equal(new[] { "stat_sys_signal_null.png", "stat_sys_signal_null_darkmode.png", "stat_sys_signal_null_half.png",
                "stat_sys_signal_null_half_darkmode.png", "stat_sys_wifi_signal_1.png", "stat_sys_wifi_signal_1_darkmode.png" }, made);
            // Every copy is byte for byte the picked file, so nothing is re-encoded.
            Assert.All(Directory.GetFiles(phone.File(Icons)), f => Assert.Equal(File.ReadAllBytes(red), File.ReadAllBytes(f)));
        }
    }
}
