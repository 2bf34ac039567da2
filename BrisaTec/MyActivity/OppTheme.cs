/*
 * The main screen for building a theme package: import an existing .theme file, replace parts of
 * it, and pack it again. Import deletes the working folder, unpacks the file into it, then unpacks
 * four sub-archives in order. Create packs those four folders back, then packs the whole folder
 * into a time-stamped .theme file in the save path. Both jobs run on a worker task behind a
 * progress dialog and report back through RunOnUiThread. Other buttons pick a wallpaper or open
 * sub-screens, and button enablement follows whether theme.xml exists in the working folder.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml;
using System.Web;
using System.Timers;
using Android.Content;
using Android.Webkit;
using Android.Net;
using Android.Provider;
using Android.Graphics;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Content.PM;
using BrisaTec.FilePicker;
using BrisaTec.Library;
using Android.Util;
using Android.Media;
using Android.Content.Res;
using static Android.Webkit.WebView;

namespace BrisaTec.MyActivity {
    [Activity(Label = "OPPO主题", ScreenOrientation = ScreenOrientation.Portrait)]
    public class OppTheme : Activity {

        protected Button btnThemeInput, btnIconInput, btnSystemIcon, btnWallpaper;
        protected Button btnThemeCreate, btnWiFiSignal;
        protected Button btnStatusInput, btnToggleInput, btnBatteryInput, btnHelp;
        protected TextView tvInfo;

        protected string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;
        /// <summary>
        /// The working folder holding the unpacked theme, set in OnCreate.
        /// </summary>
        protected string oppPath = string.Empty;
        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.OppTheme);
            oppPath = rootPath + "/iMeihua/OppTheme";


            btnThemeInput = FindViewById<Button>(Resource.Id.btnThemeInput);
            // The theme button opens the file picker, the wallpaper button opens the image
            // chooser, and the remaining buttons go to sub-screens.
            btnThemeInput.Click += onSelectFileClick;
            btnIconInput = FindViewById<Button>(Resource.Id.btnIconInput);
            btnIconInput.Click += onOtherButtonClick;
            btnWallpaper = FindViewById<Button>(Resource.Id.btnPicture1);
            btnWallpaper.Click += onSelectImageClick;
            btnWiFiSignal = FindViewById<Button>(Resource.Id.btnWiFiSignal);
            btnWiFiSignal.Click += onOtherButtonClick;
            btnStatusInput = FindViewById<Button>(Resource.Id.btnStabusInput);
            btnStatusInput.Click += onOtherButtonClick;
            btnToggleInput = FindViewById<Button>(Resource.Id.btnToggleInput);
            btnToggleInput.Click += onOtherButtonClick;
            btnBatteryInput = FindViewById<Button>(Resource.Id.btnBatteryInput);
            btnBatteryInput.Click += onOtherButtonClick;
            btnHelp = FindViewById<Button>(Resource.Id.btnHelp);
            btnHelp.Click += onOtherButtonClick;
            btnThemeCreate = FindViewById<Button>(Resource.Id.btnThemeCreate);
            btnThemeCreate.Click += onCreateClick;

            tvInfo = FindViewById<TextView>(Resource.Id.tvInfo);

        }

        private void onCreateClick(object sender, EventArgs e) {
            this.disableControls();
            string targetTime = DateTime.Now.ToString("MddHHmm");
            string targetPath = FileHelper.GetSavePath(this);
            string targetFile = targetPath + "/主题_" + targetTime + ".theme";
            disableControls();
            ProgressDialog pd = ProgressDialog.Show(this, "生成中", "正在生成主题，请稍候...", true);
            // Packing is chained: each step runs only while the previous result is empty or "OK".
            // The order is icons, launcher, systemui, wallpaper, then the whole working folder.
            // The first failure skips the later steps and its text is shown.
            Task.Run(() => {

                string sourcePath = oppPath + "/icons";
                string result = FileHelper.Compress(sourcePath, "Java");
                sourcePath = oppPath + "/com.oppo.launcher";
                if (string.IsNullOrEmpty(result) || result == "OK")
                    result = FileHelper.Compress(sourcePath, "Java");
                sourcePath = oppPath + "/com.android.systemui";
                if (string.IsNullOrEmpty(result) || result == "OK")
                    result = FileHelper.Compress(sourcePath, "Java");
                sourcePath = oppPath + "/wallpaper";
                if (string.IsNullOrEmpty(result) || result == "OK")
                    result = FileHelper.Compress(sourcePath, "Java");

                if (string.IsNullOrEmpty(result) || result == "OK")
                    result = FileHelper.JavaCompress(oppPath, targetFile);
                // The dialog is closed and the controls are re-enabled without the theme.xml
                // check, whether or not packing succeeded.
                RunOnUiThread(() => { pd.Dismiss(); enableControls(false); });
                if (result == "OK") {
                    RunOnUiThread(() => Toast.MakeText(this, $"成功保存在{targetPath}", ToastLength.Long).Show());
                }
                else {
                    RunOnUiThread(() => this.tvInfo.Text = $"错误：{result}");
                }
            });
        }


        /// <summary>
        /// The request code is the id of the button that started the pick, so it tells a theme file
        /// apart from a wallpaper image.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data) {
            var success = false;
            switch (resultCode) {
                case Android.App.Result.Ok:
                    success = true;
                    break;
                case Android.App.Result.Canceled:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(resultCode));
            }
            if (!success) {
                return;
            }

            string targetFile = string.Empty;
            string sourceFile = string.Empty;


            // The file picker returns a path in "selected_dir"; the image chooser returns a
            // content Uri that is turned into a file path.
            if (requestCode == Resource.Id.btnThemeInput) {
                sourceFile = data.GetStringExtra("selected_dir");
            }
            else {
                Android.Net.Uri uri = data.Data;
                sourceFile = ImagePathHelper.getPath(this, uri);
            }
            if (string.IsNullOrEmpty(sourceFile) || (!File.Exists(sourceFile))) {
                Toast.MakeText(this, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }

            switch (requestCode) {
                case Resource.Id.btnThemeInput: {
                        Theme_Unzip(sourceFile);
                        break;
                    }
                case Resource.Id.btnPicture1: {
                        // The PNG wallpaper is removed before the JPG is copied, so only one
                        // wallpaper file is left in the folder.
                        targetFile = oppPath + "/wallpaper/res/drawable-xxhdpi/oppo_default_wallpaper.png";
                        FileHelper.Delete_File(targetFile);
                        targetFile = oppPath + "/wallpaper/res/drawable-xxhdpi/oppo_default_wallpaper.jpg";
                        Copy_File(sourceFile, targetFile, "桌面壁纸已导入");

                        btnWallpaper.Text = "√桌面壁纸";
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs entirely on a worker task. Sub-archives are unpacked only after the outer archive
        /// returns "OK". A null or empty result from any step is treated as success, both in the
        /// chain and in the final check.
        /// </summary>
        private void Theme_Unzip(string sourceFile) {
            ProgressDialog pd = ProgressDialog.Show(this, "导入中", "正在解压主题，请稍候...", true);
            Task.Run(() => {
                //清除上次导入出错留下的文件
                FileHelper.Directory_Delete(oppPath);
                string result = FileHelper.DeCompress(sourceFile, oppPath);
                if (result == "OK") {
                    string sourcePath = oppPath + "/icons";
                    result = FileHelper.DeCompress(sourcePath);
                    sourcePath = oppPath + "/com.oppo.launcher";
                    if (string.IsNullOrEmpty(result) || result == "OK")
                        result = FileHelper.DeCompress(sourcePath);
                    sourcePath = oppPath + "/com.android.systemui";
                    if (string.IsNullOrEmpty(result) || result == "OK")
                        result = FileHelper.DeCompress(sourcePath);
                    sourcePath = oppPath + "/wallpaper";
                    if (string.IsNullOrEmpty(result) || result == "OK")
                        result = FileHelper.DeCompress(sourcePath);
                }
                RunOnUiThread(() => pd.Dismiss());
                if (string.IsNullOrEmpty(result) || result == "OK") {
                    RunOnUiThread(() => Toast.MakeText(this, "主题导入完毕", ToastLength.Long).Show());
                    RunOnUiThread(() => enableControls(false));
                }
                else {

                    RunOnUiThread(() => this.tvInfo.Text = $"错误：{result}");
                    // On failure every button is disabled except import, so the user can only
                    // retry with another file.
                    RunOnUiThread(() => { disableControls(); btnThemeInput.Enabled = true; });
                }
            });
        }

        /// <summary>
        /// Copies one file and shows either the returned error text or the given success message.
        /// </summary>
        private void Copy_File(string sourceFile, string targetFile, string toastText) {
            string result = FileHelper.Copy_File(sourceFile, targetFile);

            if (result != "OK") {
                Toast.MakeText(this, $"出错：{result}", ToastLength.Long).Show();
                return;
            }
            Toast.MakeText(this, toastText, ToastLength.Short).Show();
        }

        private void onSelectFileClick(object sender, EventArgs e) {
            Button btn = (Button)sender;
            Intent intent = new Intent(this, typeof(FilePickerActivity));
            intent.PutExtra("file_types", ".theme");
            intent.PutExtra("initial_directory", "/");
            // The button id doubles as the request code checked in OnActivityResult.
            StartActivityForResult(intent, btn.Id);
        }

        private void onSelectImageClick(object sender, EventArgs e) {
            Button btn = (Button)sender;
            // Replaces the activity's Intent property with the chooser request, as OppStatus does.
            Intent = new Intent();
            Intent.SetType("image/*");
            Intent.SetAction(Intent.ActionGetContent);
            StartActivityForResult(Intent.CreateChooser(Intent, "选择图片"), btn.Id);

        }

        /// <summary>
        /// 跳转到其它特殊处理
        /// </summary>
        private void onOtherButtonClick(object sender, EventArgs e) {
            Button btn = (Button)sender;
            // Stays empty unless the help button was pressed.
            string url = string.Empty;
            switch (btn.Id) {
                case Resource.Id.btnWiFiSignal: StartActivity(typeof(OppSignal)); break;
                case Resource.Id.btnBatteryInput: StartActivity(typeof(OppBattery)); break;
                case Resource.Id.btnToggleInput: StartActivity(typeof(OppToggle)); break;
                case Resource.Id.btnStabusInput: StartActivity(typeof(OppStatus)); break;
                case Resource.Id.btnIconInput: StartActivity(typeof(OppDesktop)); break;
                case Resource.Id.btnHelp: {
                        url = "http://www.alletix.net/android/tutorial/1780.aspx";
                        Utility.OpenUrl(this, url);
                        break;
                    }
            }
        }

        /// <summary>
        /// The help button is not in this list, so it stays usable while a job is running.
        /// </summary>
        private void disableControls() {
            btnThemeInput.Enabled = false;
            btnIconInput.Enabled = false;
            btnWallpaper.Enabled = false;
            btnWiFiSignal.Enabled = false;
            btnToggleInput.Enabled = false;
            btnBatteryInput.Enabled = false;
            btnStatusInput.Enabled = false;
            btnThemeCreate.Enabled = false;
        }

        /// <summary>
        /// With check true, nothing changes unless the working folder already holds theme.xml. The
        /// import button is turned off whenever the rest are turned on. Apart from the layout's
        /// initial state, only the failure path in Theme_Unzip turns it back on.
        /// </summary>
        private void enableControls(bool check) {
            if ((check == true) && !File.Exists(oppPath + "/theme.xml")) {
                return;
            }

            btnThemeInput.Enabled = false;
            btnIconInput.Enabled = true;
            btnThemeCreate.Enabled = true;
            btnWallpaper.Enabled = true;
            btnWiFiSignal.Enabled = true;
            btnToggleInput.Enabled = true;
            btnBatteryInput.Enabled = true;
            btnStatusInput.Enabled = true;
            btnThemeCreate.Enabled = true;
        }


        /// <summary>
        /// Runs on every start, so returning from a sub-screen or relaunching with a previously
        /// unpacked theme restores the working buttons.
        /// </summary>
        protected override void OnStart() {
            base.OnStart();
            this.enableControls(true);
        }
    }
}
