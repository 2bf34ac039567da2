/*
 * Checks the settings screen. The chosen save folder and the chosen user apps are stored in the
 * app's data folder and shown again after Driver.Start restarts the app, and
 * FileHelper.GetSavePath falls back when the stored folder is gone.
 */
using System;
using System.IO;
using Android.Runtime;
using BrisaTec.Library;
using Xunit;

namespace BrisaTec.Tests
{
    public class SettingTests
    {
        /// <summary>
        /// The file that choosing user apps writes; it does not exist when OK is tapped with
        /// nothing chosen.
        /// </summary>
        const string AppUser = "/data/data/net.alletix.BrisaTec/files/AppUser.xml";

        static void ChooseFolder(Phone phone, string folder)
        {
            phone.Run("tap btnSavePath");
            // Walks the picker from the root, one segment per tap; the empty segment from the
            // leading slash is skipped.
            foreach (var part in folder.Split('/', StringSplitOptions.RemoveEmptyEntries))
                phone.Run("item directoryList " + part);
            phone.Run("tap btnConfirm");
        }

        [Fact]
        public void SaveFolderIsStoredAndShownAfterRestart()
        {
            using var phone = new Phone();
            string saves = Directory.CreateDirectory(phone.File("saves")).FullName;
            phone.Run("tap btnMainSetting");
            ChooseFolder(phone, saves);
            // The closing quote after the path shows that the label's text ends with the path.
            Assert.Contains("当前路径：" + saves + "\"", phone.Screen());
            // Restarts the app without a new Phone, so the stored setting is kept.
            phone.Driver.Start();
            Assert.Contains("当前路径：" + saves + "\"", phone.Run("tap btnMainSetting", "screen"));
        }

        [Fact]
        public void ChosenUserAppsAreWrittenAndListed()
        {
            using var phone = new Phone();
            // The trailing system marks an app as a system app, which the picker leaves out.
            phone.Run("install com.a.one 应用一", "install com.b.two 应用二", "install com.sys.x 系统X system");
            string picker = phone.Run("tap btnMainSetting", "tap btnAppUser", "tap btnImagePickMul", "screen");
            Assert.Contains("应用二", picker);
            Assert.DoesNotContain("系统X", picker);
            phone.Run("tap btnGalleryOk");
            // Confirming with nothing selected writes no file.
            Assert.False(File.Exists(AppUser));
            phone.Run("tap btnImagePickMul", "item gridGallery 应用一", "item gridGallery 应用二", "tap btnGalleryOk");
            string xml = File.ReadAllText(AppUser);
            Assert.Contains("<App Name=\"应用一\" ID=\"com.a.one\" />", xml);
            Assert.Contains("<App Name=\"应用二\" ID=\"com.b.two\" />", xml);
            Assert.DoesNotContain("com.sys.x", xml);
            phone.Driver.Start();
            string shown = phone.Run("tap btnMainSetting", "tap btnAppUser", "screen");
            // After the restart the list shows the stored apps by index, in the order they were
            // picked.
            Assert.Contains("0: \"应用一\"", shown);
            Assert.Contains("1: \"应用二\"", shown);
        }

        [Fact]
        public void SavePathFallsBackToDownloadThenStorage()
        {
            using var phone = new Phone();
            string saves = Directory.CreateDirectory(phone.File("saves")).FullName;
            phone.Run("tap btnMainSetting");
            ChooseFolder(phone, saves);
            // With the stored folder deleted, the next lookup falls back to Download when it
            // exists.
            Directory.Delete(saves);
            string download = Directory.CreateDirectory(phone.File("Download")).FullName, path = null;
            Host.Invoke(() => path = FileHelper.GetSavePath(Host.Top));
            Assert.Equal(download, path);
            // The settings screen shows the fallback folder as well.
            Assert.Contains("当前路径：" + download + "\"", phone.Run("back", "tap btnMainSetting", "screen"));
            Directory.Delete(download);
            Host.Invoke(() => path = FileHelper.GetSavePath(Host.Top));
            // With Download also gone, the storage root itself is returned.
            Assert.Equal(phone.Sdcard, path);
        }
    }
}
