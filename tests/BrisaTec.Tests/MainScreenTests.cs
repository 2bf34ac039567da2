/*
 * Checks the main screen: each maker button opens a screen that back leaves again, start-up clears
 * the work folder and two backs end the app, missing storage disables the makers, the about screen
 * shows its version and links, and the file picker filters by type and imports the chosen font.
 * Most tests drive a Phone; the start-up test builds a Device.Driver itself to set
 * EXTERNAL_STORAGE first.
 */
using System.IO;
using Xunit;

namespace BrisaTec.Tests
{
    public class MainScreenTests
    {
        static readonly string[] Buttons = { "btnMainMtzFont", "btnMainMtzDesktop", "btnMainMtzSystemUI", "btnMainHwtSystemUI", "btnMainTxjFont",
            "btnMainItzTheme", "btnMainItzTheme3", "btnMainHwtDesktop", "btnMainOppTheme", "btnMainSetting", "btnMainAbout" };

        [Fact]
        public void EachButtonOpensItsScreen()
        {
            using var phone = new Phone();
            // An empty user app list is written to the app data folder, outside the card, before
            // any button is tapped.
            System.IO.File.WriteAllText("/data/data/net.alletix.BrisaTec/files/AppUser.xml", "<Data><AppUser /></Data>");
            foreach (var button in Buttons)
            {
                phone.Run("tap " + button);
                Assert.DoesNotContain("(MainActivity)", phone.Screen());
                // Screens nest up to three deep, so at most three backs are tried before the main
                // screen must show again.
                for (int i = 0; i < 3 && !phone.Screen().Contains("(MainActivity)"); i++)
                    phone.Run("back");
                Assert.Contains("(MainActivity)", phone.Screen());
            }
            // After all eleven round trips exactly one activity remains and the app has not ended.
            Assert.Single(Android.Runtime.Host.Stack);
            Assert.False(phone.Driver.Ended);
        }

        [Fact]
        public void StartClearsWorkFolderAndBackTwiceEnds()
        {
            var sdcard = Path.Combine(Path.GetTempPath(), "brisatec-old");
            Directory.CreateDirectory(sdcard + "/iMeihua/MtzFont");
            System.Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", sdcard);
            var driver = new Device.Driver();
            driver.Start();
            // Start-up removes the whole iMeihua folder left from before.
            Assert.False(Directory.Exists(sdcard + "/iMeihua"));
            // The first back only shows a toast; the second ends the app.
            Assert.Contains("toast: 双击退出程序", driver.Run("back"));
            Assert.Contains("app ended", driver.Run("back"));
            // No Phone is used here, so the test deletes its card folder itself.
            Directory.Delete(sdcard, true);
        }

        [Fact]
        public void NoStorageDisablesTheMakers()
        {
            using var phone = new Phone(mounted: false);
            Assert.Contains("toast: 无内部存储空间，不能使用本软件。", phone.Started);
            var screen = phone.Screen();
            Assert.Contains("btnMainMtzFont Button \"小米字体\" [off]", screen);
            Assert.Contains("btnMainItzTheme3 Button \"VIVO 3.x主题\" [off]", screen);
            // About stays enabled without storage.
            Assert.DoesNotContain("btnMainAbout Button \"关于\" [off]", screen);
        }

        [Fact]
        public void AboutShowsManifestVersionAndDonatePage()
        {
            using var phone = new Phone();
            var output = phone.Run("tap btnMainAbout");
            Assert.Contains("web: http://www.appsite.example/app/donate.aspx", output);
            Assert.Contains("tvAboutVersion TextView \"版本：1.0\"", phone.Screen());
            Assert.Contains("browser: http://www.beautify.example", phone.Run("tap tvAboutWebsite"));
        }

        [Fact]
        public void FilePickerListsFoldersAndTheTypeAndAnswersThePick()
        {
            using var phone = new Phone();
            System.IO.File.WriteAllText(phone.File("a.ttf"), "");
            Directory.CreateDirectory(phone.File("Fonts"));
            System.IO.File.WriteAllText(phone.File("Fonts/Hei.ttf"), "font");
            System.IO.File.WriteAllText(phone.File("Fonts/readme.txt"), "");
            phone.Run("tap btnMainMtzFont", "tap btnThemeInput", "tap btnCancel");
            // Cancelling the picker leaves the title box disabled.
            Assert.Contains("edtTitle EditText [off]", phone.Screen());
            phone.Run("tap btnThemeInput");
            foreach (var folder in phone.Sdcard.TrimStart('/').Split('/'))
                phone.Run("item directoryList " + folder);
            var listing = phone.Screen();
            Assert.Contains("\"Fonts\"", listing);
            Assert.Contains("\"a.ttf\"", listing);
            // readme.txt must not appear in the Fonts listing, which shows folders and .ttf files.
            Assert.DoesNotContain("readme", phone.Run("item directoryList Fonts") + phone.Screen());
            phone.Run("item directoryList Hei.ttf");
            Assert.Contains("edtTitle EditText \"Hei\"", phone.Screen());
            // The picked font is copied into the work folder under the fixed name
            // Roboto-Regular.ttf.
            Assert.Equal("font", System.IO.File.ReadAllText(phone.File("iMeihua/MtzFont/fonts/Roboto-Regular.ttf")));
        }
    }
}
