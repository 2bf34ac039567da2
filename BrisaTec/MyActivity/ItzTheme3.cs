/*
 * Manages a theme workspace kept in the ItzTheme folder on external storage. A theme archive
 * picked with FilePickerActivity is unpacked there, and wallpaper and lock-screen images replace
 * files inside it. Other buttons open further editor activities, and the create button copies the
 * whole folder out as a new theme. Each picker is started with the clicked button's Id as request
 * code, and OnActivityResult dispatches on that code. disableControls runs before long work, and
 * enableControls turns the editing buttons on and the import button off once a theme is present.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Util;
using Android.Graphics;
using Android.Content;
using Android.Content.PM;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using System.Collections.Generic;
using BrisaTec.Library;
using BrisaTec.FilePicker;
using System.Runtime;

namespace BrisaTec.MyActivity
{
    [Activity(Label = "VIVO 3.x主题", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ItzTheme3 : Activity
    {
        /// <summary>
        /// Read once when the activity object is constructed; OnCreate builds itzPath from it.
        /// </summary>
        protected string rootPath = Android.OS.Environment.ExternalStorageDirectory.Path;
        protected string itzPath = string.Empty;
        protected Button btnThemeInput, btnWallpaper, btnIconInput, btnLockscreen, btnThemeCreate, btnWiFiSignal;
        protected Button btnStatusInput, btnToggleInput, btnBatteryInput, btnHelp;
        protected EditText edtTitle, edtAuthor;
        protected TextView tvTitle, tvAuthor;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ItzTheme3);
            itzPath = rootPath + "/iMeihua/ItzTheme";
            // 先设置按键点击事件，再ENABLE按键
            btnThemeInput = FindViewById<Button>(Resource.Id.btnThemeInput);
            btnThemeInput.Click += onSelectFileClick;
            btnIconInput = FindViewById<Button>(Resource.Id.btnIconInput);
            btnIconInput.Click += onOtherButtonClick;
            btnWallpaper = FindViewById<Button>(Resource.Id.btnPicture1);
            btnWallpaper.Click += onSelectImageClick;
            btnLockscreen = FindViewById<Button>(Resource.Id.btnPicture2);
            btnLockscreen.Click += onSelectImageClick;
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
            // 设置隐藏控制
            edtTitle = FindViewById<EditText>(Resource.Id.edtTitle);
            edtAuthor = FindViewById<EditText>(Resource.Id.edtAuthor);
            tvTitle = FindViewById<TextView>(Resource.Id.tvTitle);
            tvAuthor = FindViewById<TextView>(Resource.Id.tvAuthor);
            edtTitle.Visibility = Android.Views.ViewStates.Gone;
            edtAuthor.Visibility = Android.Views.ViewStates.Gone;
            tvTitle.Visibility = Android.Views.ViewStates.Gone;
            tvAuthor.Visibility = Android.Views.ViewStates.Gone;
        }

        private void onCreateClick(Object sender, EventArgs e)
        {
            // Disabling first keeps another import, export or image pick from starting while the
            // copy runs.
            disableControls();
            // 不能使用//\\:*?|<>" 特殊字符，在Vivo手机上可能会出问题。
            // 不能使用 特殊字符\/:*?"<>|所有空格 ，在Vivo手机上可能会出问题。
            String themeTitle = DateTime.Now.ToString("MddHHmm");
            String targetPath = FileHelper.GetSavePath(this);
            // themeTitle uses the format MddHHmm, so the name holds only digits (month without a
            // leading zero, then day, hour and minute); two exports in the same minute get the
            // same name.
            String targetFile = targetPath + "/主题_" + themeTitle;
            ProgressDialog progressDialog = ProgressDialog.Show(this, "生成中", "正在导出主题，请稍候...", true);
            // 不会UI线程操作
            Task.Run(() =>
            {
                // The copy runs off the UI thread; the dialog, buttons and toast are touched only
                // through RunOnUiThread.
                FileHelper.Copy_Folder(itzPath, targetFile);
                // enableControls(false) skips the theme.xml check and turns the editing buttons
                // back on, leaving import off.
                RunOnUiThread(() => { progressDialog.Dismiss(); enableControls(false); });
                RunOnUiThread(() => Toast.MakeText(this, "成功保存在" + targetPath, ToastLength.Long).Show());
            });
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            bool gotResult = false;
            switch (resultCode)
            {
                case Result.Ok:
                    gotResult = true;
                    break;
                case Result.Canceled:
                    gotResult = false;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("resultCode");
            }
            // A canceled pick returns here with no change; codes other than Ok or Canceled have
            // already thrown.
            if (!gotResult) return;

            string resultFile = string.Empty;
            // The theme picker returns a file path under "selected_dir"; the image chooser returns
            // a Uri whose path part is used as the file path.
            if (requestCode == Resource.Id.btnThemeInput)
            {
                resultFile = data.GetStringExtra("selected_dir");
            }
            else
            {
                Android.Net.Uri selectedImage = data.Data;
                resultFile = ImagePathHelper.getPath(this, selectedImage);
            }
            // Both kinds go on only when that path names an existing file; otherwise the toast is
            // shown and nothing is imported.
            if (string.IsNullOrEmpty(resultFile) || !File.Exists(resultFile))
            {
                Toast.MakeText(this, "此图片异常，请选其它图片", ToastLength.Long).Show();
                return;
            }
            string targetFile = string.Empty;
            switch (requestCode)
            {
                case Resource.Id.btnThemeInput:
                    Theme_Unzip(resultFile);
                    break;
                case Resource.Id.btnPicture1:
                    // Any PNG preview and wallpaper are deleted first, then the picked image is
                    // copied under the JPG names, so only one format remains; each copy shows its
                    // own toast.
                    targetFile = itzPath + "/preview/preview_launcher.png";
                    FileHelper.Delete_File(targetFile);
                    targetFile = itzPath + "/wallpaper/default_wallpaper.png";
                    FileHelper.Delete_File(targetFile);
                    targetFile = itzPath + "/preview/preview_launcher.jpg";
                    Copy_File(resultFile, targetFile, "桌面预览已导入");
                    targetFile = itzPath + "/wallpaper/default_wallpaper.jpg";
                    Copy_File(resultFile, targetFile, "桌面壁纸已导入");
                    // The check-mark prefix is set after both copies, whatever their results.
                    btnWallpaper.Text = "√桌面壁纸";
                    break;
                case Resource.Id.btnPicture2:
                    targetFile = itzPath + "/preview/preview_lockscreen.png";
                    FileHelper.Delete_File(targetFile);
                    targetFile = itzPath + "/wallpaper/default_lock_wallpaper.png";
                    FileHelper.Delete_File(targetFile);
                    targetFile = itzPath + "/preview/preview_lockscreen.jpg";
                    Copy_File(resultFile, targetFile, "锁屏预览已导入");
                    targetFile = itzPath + "/wallpaper/default_lock_wallpaper.jpg";
                    Copy_File(resultFile, targetFile, "锁屏壁纸已导入");
                    btnLockscreen.Text = "√锁屏壁纸";
                    break;
            }
        }

        private void Theme_Unzip(string sourceFile)
        {
            ProgressDialog progressDialog = ProgressDialog.Show(this, "导入中", "正在解压主题，请稍候...", true);
            Task.Run(() =>
            {
                // 导入主题，先清除上次导入出错留下的文件
                FileHelper.Directory_Delete(itzPath);
                // The workspace was emptied just before, so files from an earlier failed import
                // cannot mix in; the string "OK" is the only value treated as success.
                string result = FileHelper.DeCompress(sourceFile, itzPath);
                if (result == "OK")
                {
                    string sourceThemeFile = itzPath + "/com.android.systemui";
                    // Success needs three steps: the outer archive unpacks, the nested
                    // com.android.systemui file unpacks through the one-argument DeCompress, and
                    // an icons folder exists. This step's result replaces the outer one, so if it
                    // fails its message is shown even when the icons folder exists.
                    result = FileHelper.DeCompress(sourceThemeFile);
                    sourceThemeFile = itzPath + "/icons";
                    if (!Directory.Exists(sourceThemeFile))
                    {
                        result = "不是3.x主题。";
                    }
                }
                RunOnUiThread(() => progressDialog.Dismiss());
                // An empty result also counts as success. On failure the editing buttons stay off
                // and only import is turned back on, so the user can retry with another archive.
                if (string.IsNullOrEmpty(result) || result == "OK")
                {
                    RunOnUiThread(() => Toast.MakeText(this, "主题导入完毕", ToastLength.Long).Show());
                    RunOnUiThread(() => enableControls(false));
                }
                else
                {
                    RunOnUiThread(() => Toast.MakeText(this, "导入出错：" + result, ToastLength.Long).Show());
                    RunOnUiThread(() => { disableControls(); btnThemeInput.Enabled = true; });
                }
            });
        }

        private void Copy_File(string sourceFile, string targetFile, string toastText)
        {
            // Shows toastText only when FileHelper reports "OK"; any other string is shown as the
            // error.
            string result = FileHelper.Copy_File(sourceFile, targetFile);
            if (result == "OK")
                Toast.MakeText(this, toastText, ToastLength.Short).Show();
            else
                Toast.MakeText(this, "出错：" + result, ToastLength.Long).Show();
        }

        private void onSelectFileClick(Object sender, EventArgs e)
        {
            Button thisButton = (Button)sender;
            Intent intent = new Intent(this, typeof(FilePickerActivity));
            // A single lower-case extension matches FilePickerActivity's lowercased comparison;
            // with no "mode" extra, the picker returns the first file clicked.
            intent.PutExtra("file_types", ".itz");
            intent.PutExtra("initial_directory", "/");
            // The button's Id becomes the request code that OnActivityResult switches on.
            StartActivityForResult(intent, thisButton.Id);
        }

        private void onSelectImageClick(Object sender, EventArgs e)
        {
            Button thisButton = (Button)sender;
            // Assigns the activity's own Intent property, replacing the intent that started this
            // activity, then wraps the GET_CONTENT image request in a chooser.
            Intent = new Intent();
            Intent.SetType("image/*");
            Intent.SetAction(Intent.ActionGetContent);//android.intent.action.GET_CONTENT
            StartActivityForResult(Intent.CreateChooser(Intent, "选择图片"), thisButton.Id);
        }

        private void onOtherButtonClick(Object sender, EventArgs e)
        {
            Button thisButton = (Button)sender;
            switch (thisButton.Id)
            {
                case Resource.Id.btnIconInput:
                    StartActivity(typeof(ItzDesktopIcon));
                    break;
                case Resource.Id.btnWiFiSignal:
                    StartActivity(typeof(ItzSignal));
                    break;
                case Resource.Id.btnBatteryInput:
                    StartActivity(typeof(ItzBattery));
                    break;
                case Resource.Id.btnToggleInput:
                    StartActivity(typeof(ItzToggle));
                    break;
                case Resource.Id.btnStabusInput:
                    StartActivity(typeof(ItzStatus));
                    break;
                case Resource.Id.btnHelp:
                    Utility.OpenUrl(this, "http://www.tutorial-site.example/android/tutorial/1778.aspx");
                    break;

            }
        }

        private void disableControls()
        {
            // btnHelp is left untouched, so help stays available during long work.
            btnThemeInput.Enabled = false;
            btnIconInput.Enabled = false;
            btnWallpaper.Enabled = false;
            btnLockscreen.Enabled = false;
            btnWiFiSignal.Enabled = false;
            btnToggleInput.Enabled = false;
            btnBatteryInput.Enabled = false;
            btnStatusInput.Enabled = false;
            btnThemeCreate.Enabled = false;
        }

        private void enableControls(bool check)
        {
            // With check set, the buttons change only when the workspace holds theme.xml;
            // otherwise their current states stay.
            if (check)
            {
                if (!File.Exists(itzPath + "/theme.xml"))
                    return;
            }
            // Import is switched off whenever the editing buttons are switched on.
            btnThemeInput.Enabled = false;
            btnIconInput.Enabled = true;
            btnThemeCreate.Enabled = true;
            btnLockscreen.Enabled = true;
            btnWallpaper.Enabled = true;
            btnWiFiSignal.Enabled = true;
            btnToggleInput.Enabled = true;
            btnBatteryInput.Enabled = true;
            btnStatusInput.Enabled = true;
            btnThemeCreate.Enabled = true;
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Runs on every return to this screen. If the user-app list file written by
            // IconAppData is missing, the Setting activity is opened with a hint. Either way, the
            // buttons are then updated from theme.xml.
            if (!File.Exists("/data/data/net.alletix.BrisaTec/files/AppUser.xml"))
            {
                Toast.MakeText(this, "先选择要修改图标的第三方应用才能制作主题。", ToastLength.Long).Show();
                this.StartActivity(typeof(Setting));
            }
            enableControls(true);
        }

    }
}
